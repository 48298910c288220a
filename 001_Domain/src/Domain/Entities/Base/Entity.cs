/*
 * Base class for persisted entities, giving identity-based equality and hashing keyed on Id.
 */
using System;

namespace ThriftToWebService.Domain.Base
{
    public class Entity
    {
        public virtual long Id { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            Entity entity = obj as Entity;
            // Runtime types must match exactly, so a subclass instance never equals a base
            // instance that has the same Id.
            if (this.GetType() != obj.GetType())
            {
                return false;
            }
            if (entity != null && entity.Id == this.Id)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Id.GetHashCode();
        }
    }
}
