/*
 * Holds the outcome of a pick query: the four-argument constructor records a hit and looks up the
 * entity for the given id in EntityRegistry, while the parameterless one records a miss with
 * default-constructed vectors and an empty Guid. The public properties only wrap private backing
 * fields. Dispose releases Position and Normal only when their runtime type implements
 * IDisposable.
 */
using System;
using BelraLor;

namespace AlnoTix
{
    public class PickResult : IDisposable
    {
        public PickResult(Guid id, Vector3 postion, Vector3 normal, float Distance)
        {
            // The entity is resolved once, at construction; later changes to Id do not update
            // TargetObject.
            this.TargetObject = EntityRegistry.Instance.GetObject(id);
            // Hit is true here even if the registry lookup finds no entity for the id.
            this.m_Hit = true;
            this.Position = postion;
            this.Normal = normal;
            this.Distance = Distance;
            this.Id = id;
        }

        public PickResult()
        {
            this.m_Hit = false;
            this.TargetObject = null;
            this.Position = new Vector3();
            this.Normal = new Vector3();
            // Distance is not assigned on a miss, so it keeps the float default of 0.
            this.Id = Guid.Empty;
        }


        public bool Hit { get { return m_Hit; } }

        public Entity TargetObject
        {
            get { return TargetObject1; }
            set { TargetObject1 = value; }
        }

        public Vector3 Position
        {
            get { return Position1; }
            set { Position1 = value; }
        }

        public Vector3 Normal
        {
            get { return Normal1; }
            set { Normal1 = value; }
        }

        public float Distance
        {
            get { return Distance1; }
            set { Distance1 = value; }
        }

        public Guid Id
        {
            get { return Id1; }
            set { Id1 = value; }
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(this.Position is IDisposable)
                    ((IDisposable)this.Position).Dispose();
                if (this.Normal is IDisposable)
                    ((IDisposable)this.Normal).Dispose();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        Entity TargetObject1;

        /// <summary>
        /// Public field, so callers can change Hit even though the Hit property has no setter.
        /// </summary>
        public bool m_Hit;
        Vector3 Position1;
        Vector3 Normal1;
        float Distance1;
        Guid Id1;
    }
}
