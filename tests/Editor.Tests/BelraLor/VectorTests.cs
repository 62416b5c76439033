using System.Globalization;
using BelraLor;
using BelraLor.Helpers;
using Xunit;

namespace Editor.Tests
{
    public class VectorTests
    {
        [Fact]
        public void Vector3TextRoundTripIsCultureFree()
        {
            var format = new CultureInfo("de-DE").NumberFormat;
            var saved = new Vector3(1.5f, -2, 0.25f).ToString(GlobalizationHelper.NumberFormatInfo);

            Assert.Equal("1.5,-2,0.25", saved);
            Assert.Equal(new Vector3(1.5f, -2, 0.25f), Vector3.Parse(saved, GlobalizationHelper.NumberFormatInfo));
            // A wrong count of parts gives zero; an unreadable number throws.
            Assert.Equal(Vector3.Zero, Vector3.Parse("1,2", format));
            Assert.Throws<System.FormatException>(() => Vector3.Parse("a,b,c", format));
        }

        [Fact]
        public void DragOnPlaneAndAxisFollowsTheMouseRay()
        {
            var start = new Vector3(1, 0, 1);
            // A ray from above, pointing down at (4, 0, 5).
            var onPlane = MathHelper.TranslateOnPlane(start, Vector3.YAxis, new Vector3(4, 10, 5), new Vector3(0, -1, 0));
            Assert.Equal(new Vector3(3, 0, 4), onPlane);

            // Along the X axis only the x part of the move is kept.
            var onAxis = MathHelper.TranslateOnAxis(start, Vector3.XAxis, new Vector3(4, 10, 5), new Vector3(0, -1, 0));
            Assert.Equal(new Vector3(3, 0, 0), onAxis);

            // A ray parallel to the plane does not move the point.
            Assert.Equal(Vector3.Zero, MathHelper.TranslateOnPlane(start, Vector3.YAxis, new Vector3(0, 5, 0), Vector3.XAxis));
        }
    }
}
