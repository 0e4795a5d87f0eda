/*
 * Stamps audit fields on an entity by reflection. SetBaseEntityValues walks the public properties
 * of T and, depending on the operation, writes the creation, modification and deletion fields it
 * finds by exact property name; properties with other names are left alone. Dates are written as
 * DateTime ticks (long), users as Guid and platforms as string, so the entity's matching
 * properties must accept those types.
 */
using System;
using System.Reflection;

namespace FenteLio
{
    public class BaseEntityHelper
    {
        /// <summary>
        /// Opération sur l'entité.
        /// </summary>
        public enum OperationTypeEnum
        {
            /// <summary>
            /// Select has no branch in SetBaseEntityValues, so passing it changes nothing.
            /// </summary>
            Select,
            Insert,
            Update,
            Delete
        }

        /// <summary>
        /// Properties come from typeof(T), the static type argument, so an entity passed as its
        /// base type only has the base type's properties stamped. Each name test is an exact,
        /// case-sensitive match, so a property named createdBy is not stamped.
        /// </summary>
        public void SetBaseEntityValues<T>(T entity, OperationTypeEnum operation, Guid userId, string platform)
        {
            // A failure, such as a type mismatch, is passed on to the caller; the properties set
            // before it keep their new values.
            try
            {
                foreach (PropertyInfo pi in typeof(T).GetProperties())
                {
                    //insertion
                    if (operation == OperationTypeEnum.Insert)
                    {
                        if (pi.Name.Equals("CreationDate"))
                        {
                            // Convert.ToInt64 turns null into 0, so both a null and a zero
                            // creation date get the current local time in ticks; any other value
                            // is kept.
                            if (Convert.ToInt64(pi.GetValue(entity, null)) == 0)
                                pi.SetValue(entity, DateTime.Now.Ticks, null);
                        }
                        else if (pi.Name.Equals("CreatedBy"))
                        {
                            // The creator is only filled while it is still null or Guid.Empty.
                            if (pi.GetValue(entity, null) == null || new Guid(pi.GetValue(entity, null).ToString()).Equals(Guid.Empty))
                                pi.SetValue(entity, userId, null);
                        }
                        else if (pi.Name.Equals("CreationPlatform"))
                        {
                            // Convert.ToString gives an empty string for null, so a null or empty
                            // platform is filled and any other value is kept.
                            if (Convert.ToString(pi.GetValue(entity, null)).Equals(string.Empty))
                                pi.SetValue(entity, platform, null);
                        }

                        // A new entity starts with no modification: date 0
                        // (DateTime.MinValue.Ticks), empty user and empty platform.
                        if (pi.Name.Equals("ModificationDate"))
                        {
                            pi.SetValue(entity, DateTime.MinValue.Ticks, null);
                        }
                        else if (pi.Name.Equals("ModifiedBy"))
                        {
                            pi.SetValue(entity, Guid.Empty, null);
                        }
                        else if (pi.Name.Equals("ModificationPlatform"))
                        {
                            pi.SetValue(entity, string.Empty, null);
                        }

                        // The deletion fields are reset too, so an inserted entity is never marked
                        // deleted, whatever values it carried.
                        if (pi.Name.Equals("IsDeleted"))
                        {
                            pi.SetValue(entity, false, null);
                        }
                        else if (pi.Name.Equals("DeletionDate"))
                        {
                            pi.SetValue(entity, DateTime.MinValue.Ticks, null);
                        }
                        else if (pi.Name.Equals("DeletedBy"))
                        {
                            pi.SetValue(entity, Guid.Empty, null);
                        }
                        else if (pi.Name.Equals("DeletionPlatform"))
                        {
                            pi.SetValue(entity, string.Empty, null);
                        }
                    }

                    //Update
                    else if (operation == OperationTypeEnum.Update)
                    {
                        // Update overwrites the modification fields unconditionally with the
                        // current time, the given user and the given platform.
                        if (pi.Name.Equals("ModificationDate"))
                        {
                            pi.SetValue(entity, DateTime.Now.Ticks, null);
                        }
                        else if (pi.Name.Equals("ModifiedBy"))
                        {
                            pi.SetValue(entity, userId, null);
                        }
                        else if (pi.Name.Equals("ModificationPlatform"))
                        {
                            pi.SetValue(entity, platform, null);
                        }

                        // Update also clears every deletion field, so updating an entity earlier
                        // stamped by Delete makes it not deleted again.
                        if (pi.Name.Equals("IsDeleted"))
                        {
                            pi.SetValue(entity, false, null);
                        }
                        else if (pi.Name.Equals("DeletionDate"))
                        {
                            pi.SetValue(entity, DateTime.MinValue.Ticks, null);
                        }
                        else if (pi.Name.Equals("DeletedBy"))
                        {
                            pi.SetValue(entity, Guid.Empty, null);
                        }
                        else if (pi.Name.Equals("DeletionPlatform"))
                        {
                            pi.SetValue(entity, string.Empty, null);
                        }
                    }

                    //deletion
                    else if (operation == OperationTypeEnum.Delete)
                    {              
                        // Delete only sets the deletion fields; creation and modification fields
                        // keep their values.
                        if (pi.Name.Equals("IsDeleted"))
                        {
                            pi.SetValue(entity, true, null);
                        }
                        else if (pi.Name.Equals("DeletionDate"))
                        {
                            // DateTime.Now is local time, as in the other branches, so the stored
                            // ticks depend on the machine's time zone.
                            pi.SetValue(entity, DateTime.Now.Ticks, null);
                        }
                        else if (pi.Name.Equals("DeletedBy"))
                        {
                            pi.SetValue(entity, userId, null);
                        }
                        else if (pi.Name.Equals("DeletionPlatform"))
                        {
                            pi.SetValue(entity, platform, null);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
