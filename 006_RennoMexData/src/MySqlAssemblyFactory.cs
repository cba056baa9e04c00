/*
 * Finds a MySQL data provider assembly and a wrapper assembly among the assemblies loaded in the
 * current AppDomain, then reaches the wrapper's classes by reflection. The constructor records
 * both assemblies by exact full-name match and caches the wrapper's types. Only the MySQL assembly
 * is loaded from disk when it is not already loaded. InvokeMethod and CreateInstance then act on
 * the wrapper, and HasMySql reports whether both assemblies were found.
 */
namespace RennoMex.Data
{
    using System;
    using System.Reflection;
    using System.Security.Policy;

    [Serializable()]
    public class MySqlAssemblyFactory
    {
        /// <summary>
        /// True only when the constructor resolved both assemblies; a wrapper assembly that is not
        /// already loaded leaves this false.
        /// </summary>
        public bool HasMySql
        {
            get
            {
                if (this.WrapperAssembly == null || this.MySqlAssembly == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        private Assembly MySqlAssembly;
        private Assembly WrapperAssembly;
        private System.Type[] WrapperTypes;

        public MySqlAssemblyFactory()
        {
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // Full names must match exactly, including version, culture and public key token, so
            // any other build of either assembly is not recognised.
            AssemblyName mysqlAssemblyName =new AssemblyName("MySql.Data, Culture=Neutral, PublicKeyToken=c5687fc88969c44d, Version=1.0.8.0");
            AssemblyName dbAssemblyName = new AssemblyName("DataBase, Culture=Neutral, PublicKeyToken=null, Version=1.0.0.0");
            bool found = false;
            foreach (Assembly assembly in assemblies)
            {
                if (assembly.FullName == dbAssemblyName.FullName)
                {
                    this.WrapperAssembly = assembly;
                    this.WrapperTypes = this.WrapperAssembly.GetTypes();
                }
                if (assembly.FullName == mysqlAssemblyName.FullName)
                {
                    found = true;
                    this.MySqlAssembly = assembly;
                }
              }
            // If the load fails because the file is missing or cannot be loaded, MySqlAssembly
            // stays null and HasMySql returns false instead of the constructor throwing. Other
            // load errors propagate.
            if (found == false)
            {
                try
                {
                    this.MySqlAssembly = Assembly.Load(mysqlAssemblyName);
                }
                catch (System.IO.FileNotFoundException)
                {
                }
                catch (System.IO.FileLoadException)
                {
                }
            }
        }

        /// <summary>
        /// These overloads wrap their arguments in an object array for InvokeMethod and for the
        /// argument-taking CreateInstance.
        /// </summary>
        public static object[] CreateParameterList(object param)
        {
            object[] args = new object[1];
            args[0] = param;
            return args;
        }

        public static object[] CreateParameterList(object param1, object param2)
        {
            object[] args = new object[2];
            args[0] = param1;
            args[1] = param2;
            return args;
        }

        public static object[] CreateParameterList(object param1, object param2, object param3)
        {
            object[] args = new object[3];
            args[0] = param1;
            args[1] = param2;
            args[2] = param3;
            return args;
        }

        /// <summary>
        /// Calls methodName on a new instance of the first wrapper class whose full name ends in
        /// "." plus className, created with its parameterless constructor, so no instance state
        /// carries over between calls. Throws ArgumentException when no class matches.
        /// </summary>
        public object InvokeMethod(string className, string methodName, object[] args)
        {
            foreach (System.Type type in WrapperTypes)
            {
                if (type.IsClass && type.FullName.EndsWith("." + className, System.StringComparison.CurrentCulture))
                {
                    object ob = Activator.CreateInstance(type);
                    object rv = type.InvokeMember(methodName, System.Reflection.BindingFlags.InvokeMethod, null,
                        ob, args, System.Globalization.CultureInfo.CurrentCulture);
                    return rv;
                }
            }
            throw new ArgumentException("AssemblyFactory: could not invoke method");
        }

        public object CreateInstance(string typeName)
        {
            return WrapperAssembly.CreateInstance(typeName);
        }
          
        /// <summary>
        /// The type name is matched ignoring case, and the constructor is chosen to fit the types
        /// of args.
        /// </summary>
        public object CreateInstance(string typeName, object[] args)
        {
            object ob  = WrapperAssembly.CreateInstance(typeName, true, System.Reflection.BindingFlags.CreateInstance, null, args, null, null );
            return ob ;
        }
    }
}
