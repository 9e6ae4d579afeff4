/*
 * Reads and writes DynamicJson members whose names are known only as strings at runtime. Each call
 * builds a C# runtime binder for the name and passes it straight to DynamicJson's TryGetMember or
 * TrySetMember, the same hooks that dynamic member syntax reaches. SetMember reads the stored
 * value back through GetMember. CreateArray fills an array with empty anonymous objects and stores
 * it through SetMember. Every failure, whether thrown or reported, comes back as null.
 */
using Codeplex.Data;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Dynamic;

namespace GaldaLix.Common.DynamicJsonLIB
{
    class DynamicJsonHelper
    {
        private static GetMemberBinder CreateGetMemberBinder(string memberName, Type type)
        {
            // The single CSharpArgumentInfo describes the receiver, and the type argument is the
            // context the binder resolves the name from.
            return Binder.GetMember(CSharpBinderFlags.None, memberName, type,
                new CSharpArgumentInfo[]{
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)})
                as GetMemberBinder;
        }

        private static SetMemberBinder CreateSetMemberBinder(string memberName, Type type)
        {
            return Binder.SetMember(CSharpBinderFlags.None, memberName, type,
                new CSharpArgumentInfo[]{
                    CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)})
                as SetMemberBinder;
        }

        public static object GetMember(DynamicJson objectJson, string memberName)
        {
            object retValue = null;

            try
            {
                GetMemberBinder binder = DynamicJsonHelper.CreateGetMemberBinder(memberName, objectJson.GetType());

                object result;

                // When TryGetMember returns false, for example for a missing name, retValue stays
                // null, so callers cannot tell a missing member from a stored null.
                if (objectJson.TryGetMember(binder, out result))
                {
                    retValue = result;
                }
            }
            catch (Exception)
            {
                retValue = null;
            }

            return retValue;
        }

        public static object SetMember(DynamicJson objectJson, string memberName, object value)
        {
            object retValue = null;
            try
            {
                SetMemberBinder binder = DynamicJsonHelper.CreateSetMemberBinder(memberName, objectJson.GetType());

                if (objectJson.TrySetMember(binder, value))
                {
                    // Returns the value as re-read from the object, not the argument that was
                    // passed in; if that read fails, this is null even though the set succeeded.
                    retValue = DynamicJsonHelper.GetMember(objectJson, memberName);
                }
            }
            catch (Exception)
            {
                retValue = null;
            }

            return retValue;
        }

        public static object CreateArray(DynamicJson objectJson, string memberName, int count)
        {
            object result = null;

            try
            {
                // A negative count throws here and is caught, so the method returns null; a count
                // of zero stores an empty array.
                dynamic array = new object[count];

                for (int i = 0; i < count; i++)
                {
                    array[i] = new { };
                }

                result = DynamicJsonHelper.SetMember(objectJson, memberName, array);
            }
            catch (Exception)
            {
                result = null;
            }

            return result;
        }
    }
}
