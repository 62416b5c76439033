/*
 * Checks the property model on TestNode entities: a category with one child is saved to XML and
 * loaded into another entity, a stored type that is the base Property is refused, and an entity
 * that refers to another works on that entity's properties. TestProperty is the smallest concrete
 * property; its text value is its name, and Clone copies it for a new owner.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using BelraLor.Property;
using Xunit;

namespace Editor.Tests
{
    public class TestProperty : Property
    {
        public TestProperty(Entity owner) : base(owner, (string)null) { }
        public TestProperty(Entity owner, string name) : base(owner, name) { }
        private TestProperty(Entity owner, TestProperty other) : base(owner, other) { }
        public override string ValueAsString { get { return Name; } }
        public override Property Clone(Entity owner) { return new TestProperty(owner, this); }
    }

    public class PropertyModelTests
    {
        [Fact]
        public void PropertyTreeSavesAndLoadsIntoAnotherEntity()
        {
            var source = new TestNode();
            var category = new TestProperty(source, "Transform") { IsCategory = true, IsCollapsed = true };
            // Passing the category as owner makes Position its child, one level below, rather than
            // a property of source.
            var child = new TestProperty(category, "Position") { IsSelected = true };

            var xml = XElement.Parse(source.PropertyContainer.Save().ToString());
            var target = new TestNode();
            target.PropertyContainer.Load(xml);

            var loadedCategory = Assert.Single(target.PropertyContainer.Properties);
            Assert.IsType<TestProperty>(loadedCategory);
            Assert.Equal(category.Id, loadedCategory.Id);
            Assert.Equal("Transform", loadedCategory.Name);
            Assert.True(loadedCategory.IsCategory && loadedCategory.IsCollapsed);
            Assert.Same(target, loadedCategory.Owner);
            var loadedChild = Assert.Single(loadedCategory.PropertyContainer.Properties);
            Assert.Equal("Position", loadedChild.Name);
            Assert.Equal(1, loadedChild.Level);
            // The child's selection survives the round trip, read through IsAnywaySelected.
            Assert.True(loadedChild.IsAnywaySelected);
            // The entity's only direct property is a category, so its direct descendants without
            // categories are none.
            Assert.Empty(target.PropertyContainer.DirectDescendantsWithoutCategories);
            // Descendants starts with the category itself, then its child.
            Assert.Equal(new[] { "Transform", "Position" }, loadedCategory.Descendants.Select(p => p.Name));
        }

        [Fact]
        public void StoredTypeMustBeAConcreteProperty()
        {
            var xml = new XElement(PropertyContainer.Tag,
                new XElement(Property.Tag,
                    new XAttribute(Property.FullTypeTag, typeof(Property).AssemblyQualifiedName),
                    new XAttribute("id", Guid.NewGuid())));

            Assert.Throws<FormatException>(() => new TestNode().PropertyContainer.Load(xml));
        }

        [Fact]
        public void ReferencingEntityWorksOnTheReferencedProperties()
        {
            var shared = new TestNode();
            var user = new TestNode { ReferencedEntity = shared };

            // The constructor alone adds the property; because user refers to shared, the property
            // lands in shared's container, which user also returns as its own.
            new TestProperty(user, "Speed");

            Assert.Equal("Speed", Assert.Single(shared.PropertyContainer.Properties).Name);
            Assert.Same(shared.PropertyContainer, user.PropertyContainer);
        }
    }
}
