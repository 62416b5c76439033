using System;
using BelraLor;

using System.ComponentModel;
using System.Runtime.InteropServices;

namespace AlnoTix
{
    /// <summary>
    /// Provides required methods for a selectable entity
    /// </summary>
    public interface ISelectable
    {
        void SetPosition(Vector3 pos);
        void Translate(Vector3 translation);

        /// <summary>
        /// Position can be set through the property or through SetPosition; Translate moves
        /// relative to the current position.
        /// </summary>
        Vector3 Position { get; set; }

        /// <summary>
        /// Rotates the object.
        /// </summary>
        /// <param name="rot">The rotation matrix.</param>
        void SetRotation(Matrix3 rot);
        /// <summary>
        /// Overload taking a vector instead of a matrix, matching the Vector3 Rotation property.
        /// </summary>
        void SetRotation(Vector3 rot);

        /// <summary>
        /// Rotates the specified object by a rotation matrix ( additive)
        /// </summary>
        /// <param name="rot">The rotation matrix.</param>
        void Rotate(Matrix3 rot);

        /// <summary>
        /// Pass bUpdateView false when cloning many objects, so the view is not refreshed after
        /// each one.
        /// </summary>
        ISelectable Clone([MarshalAs( UnmanagedType.U1 )]bool bUpdateView);

        /// <summary>
        /// ApplyTransform applies a transform to the object, while SetTransform and TransformProp
        /// set the object's transform.
        /// </summary>
        void ApplyTransform(Transform transform);

        Vector3 Rotation { get; set; }
        Transform TransformProp { get; set; }
        void SetTransform(Transform transform);

        /// <summary>
        /// Scale is a single uniform float, not a per-axis value.
        /// </summary>
        float Scale { get; set; }

        [Browsable(false)]
        string Name { get; }

        /// <summary>
        /// Selection is changed only through SetSelected; IsSelected is read-only.
        /// </summary>
        void SetSelected([MarshalAs( UnmanagedType.U1 )]bool selected);
        /// <summary>
        /// Rename returns whether the new name was accepted, since Name has no setter.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]bool Rename(string name);

        /// <summary>
        /// Gets a value indicating whether this instance is selected.
        /// </summary>
        bool IsSelected { [return: MarshalAs( UnmanagedType.U1 )]get; }

        /// <summary>
        /// Determines if this object is pickable by editor raypicks.
        /// </summary>
        bool Pickable { [return: MarshalAs( UnmanagedType.U1 )]get; [param: MarshalAs( UnmanagedType.U1 )]set; }

        /// <summary>
        /// Determines if this object is locked for editing.
        /// </summary>
        bool Locked { [return: MarshalAs( UnmanagedType.U1 )]get; }

        /// <summary>
        /// Groups are formed by a shared GroupID value; IGroupGetter returns all members of one id.
        /// </summary>
        uint GroupID { get; set; }

        /// <summary>
        /// Uses the generic EventHandler rather than INotifyPropertyChanged, so it does not bind to
        /// standard data binding.
        /// </summary>
        event EventHandler<PropertyChangedEventArgs> PropertyChanged;
    }
}
