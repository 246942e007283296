/*
 * Pairs two AccessType values, one for side A and one for side B. Factories fill an unset side
 * with AccessType.None, == and != compare by value, and there are tests for an empty or
 * single-sided pair.
 */
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.DataModel.SubModel.Accesses
{
    public class AccessTypes
    {
        public AccessType A;
        public AccessType B;

        public AccessTypes(AccessType accessTypeA, AccessType accessTypeB)
        {
            this.A = accessTypeA;
            this.B = accessTypeB;
        }
        public static AccessTypes GetEmpty()
        {
            return new AccessTypes(AccessType.None, AccessType.None);
        }

        public static AccessTypes Get(AccessType accessTypeA)
        {
            return new AccessTypes(accessTypeA, AccessType.None);
        }

        public static AccessTypes Get(AccessType accessTypeA, AccessType accessTypeB)
        {
            return new AccessTypes(accessTypeA, accessTypeB);
        }

        /// <summary>
        /// Returns a new pair with one side replaced. Both is treated like A, so only A changes and
        /// B is kept. Example: current (X, Y) with side B and new value Z gives (X, Z).
        /// </summary>
        public static AccessTypes Get(AccessTypes currentAccessTypes, LockchartAccessSide side, AccessType newSideAccess)
        {
            if (side == LockchartAccessSide.A || side == LockchartAccessSide.Both)
            {
                return Get(newSideAccess, currentAccessTypes.B); 
            }
            return Get(currentAccessTypes.A, newSideAccess);
        }

        // Overloaded == operator.
        public static bool operator == (AccessTypes a, AccessTypes b)
        {
            // The null checks cast to object so they don't call this operator again. Two nulls are
            // equal; exactly one null is unequal.
            if (((object)a == null) && ((object)b != null)) return false;
            if (((object)a != null) && ((object)b == null)) return false;
            if (((object)a == null) && ((object)b == null)) return true;

            if (a.A != b.A) return false;
            if (a.B != b.B) return false;
            return true;
        }

        // Overloaded != operator.
        public static bool operator != (AccessTypes a, AccessTypes b)
        {
            return !(a == b);
        }

        public bool IsEmpty()
        {
            // A pair counts as empty when both sides are None or both are CKeyOFF. A pair with one
            // None and one CKeyOFF is not empty.
            if (A == AccessType.None && B == AccessType.None) return true;
            if (A == AccessType.CKeyOFF && B == AccessType.CKeyOFF) return true;
            return false;
        }

        public bool IsSingle()
        {
            // This is also true when both sides are None.
            return (B == AccessType.None || A == AccessType.None);
        }

    }
}
