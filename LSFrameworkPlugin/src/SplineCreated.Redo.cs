namespace DortaLor
{
    public partial class SplineCreated
    {
        /// <summary>
        /// Puts the point back into the spline at its index.
        /// </summary>
        public override unsafe void Redo()
        {
            MSpline myTarget = MSplineTool.Instance.RetrieveObject(m_SplineGuid) as MSpline;
            if (myTarget != null)
            {
                MSplineTool.Instance.SetSelectedSpline(myTarget);
                MSplineTool.Instance.InsertToSpline(m_Index, m_Props);
            }
        }
    }
}
