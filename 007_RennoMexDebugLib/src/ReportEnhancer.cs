using System;
using Microsoft.Reporting.WinForms;
using System.Reflection;

namespace RennoMex.DebugLib
{
    /// <summary>
    /// Reflection helpers that reach members regardless of visibility, typically on a report viewer
    /// control; all lookups are by name and fail at run time, not compile time, when a name is
    /// wrong.
    /// </summary>
    public class ReportEnhancer
    {
        private ReportViewer reportviewer;

        public ReportEnhancer(ReportViewer ReportViewer)
        {
            this.reportviewer=ReportViewer;
        }



         /// <summary>
         /// Lookup is by name only, so an overloaded method makes GetMethod throw
         /// AmbiguousMatchException; exceptions from the invoked method arrive wrapped in
         /// TargetInvocationException.
         /// </summary>
         static private object RunMethod(Type t, string strMethod, object objInstance, object[] objParams, BindingFlags eflags)
        {
            MethodInfo MethInfo;    // this will assume the Type of the Method passed via strMethod.
            object objReturn;
            try
            {
                MethInfo = t.GetMethod(strMethod, eflags);

                // If the specified Method does not exist at the target, 
                // MethInfo will be null and the next line will throw an exception
                if (MethInfo == null)
                    throw new ArgumentException("There is no Method " +
                                     strMethod + " for Type " + t.ToString() + ".");
                objReturn = MethInfo.Invoke(objInstance, objParams);
            }
            catch
            {

                throw;
            }
            return objReturn;


        }

        /// <summary>
        /// The instance argument is passed to Invoke but ignored for static methods, so null is
        /// acceptable there.
        /// </summary>
        static public object RunStaticMethod(Type t, string strMethod, object objInstance, object[] objParams)
        {
            /*
    t-> the type containing the method you want to invoke
    strMethod-> name of the static method as a string
    objInstance-> the instance of the class that contains the method. can be null for static methods
    objParams-> object with the parameters used for the function call with invoke()
    */
            BindingFlags eflags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            return RunMethod(t, strMethod, objInstance, objParams, eflags);


        }

        /// <summary>
        /// The instance must be non-null and of type t, or Invoke throws.
        /// </summary>
        static public object RunInstanceMethod(Type t, string strMethod, object objInstance, object[] objParams)
        {

            BindingFlags eFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return RunMethod(t, strMethod, objInstance, objParams, eFlags);
        }


        /// <summary>
        /// Only non-public instance fields are found; a public or static field of that name causes
        /// a MissingFieldException.
        /// </summary>
        static public object GetField(Type t, string fieldName, object objInstance)
        {

            BindingFlags eFlags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField;
            return t.InvokeMember(fieldName,
                                   eFlags, null, objInstance, null);

        }

        /// <summary>
        /// The member lists are fetched and discarded, so this only shows whether reflection over t
        /// succeeds.
        /// </summary>
        static public void Test(Type t)
        {
            BindingFlags eFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

            t.GetMethods(eFlags);
            t.GetMembers(eFlags);
            t.GetProperties(eFlags);
            t.GetFields(eFlags);

        }

    }
}
