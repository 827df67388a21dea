/*
 * Runs inside the temporary AppDomain that HasAddIn creates, loading a built assembly there and
 * reporting whether it contains an add-in class. Deriving from MarshalByRefObject makes calls from
 * the creating domain execute here through a proxy, and the loader diagnostics that HasType
 * records in this domain's own Common are read back through the two properties.
 */
using System;
using System.AddIn;
using System.Reflection;

namespace DalraBex.Extensions.VisualStudio.Packager
{
    internal class ProxyDomain : MarshalByRefObject
    {
        public bool HasAddinAttribute(string assemblyPath)
        {
            try
            {
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                AddInAttribute addin;
                // Base types are tried in ValidTypes order; the first matching class carrying
                // AddInAttribute returns true, and a match without it moves on to the next base
                // type.
                foreach (var type in Common.ValidTypes)
                {
                    if (HasType(assembly, type) != null)
                    {
                        // HasType runs again here, repeating GetTypes and the scan.
                        addin = Attribute
                                .GetCustomAttribute(HasType(assembly, type), typeof(AddInAttribute))
                                as AddInAttribute;
                        if (addin != null) return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as the inner exception; HasAddIn catches this and
                // returns false.
                throw new InvalidOperationException(ex.Message, ex);
            }
            return false;
        }

        /// <summary>
        /// What HasType recorded in this domain's Common, read back by the caller's domain.
        /// </summary>
        public bool LoaderExceptionsThrown => Common.Instance.LoaderExceptionsThrown;
        /// <summary>
        /// ToArray hands back a copy, a snapshot of this domain's list rather than the list itself.
        /// </summary>
        public Exception[] LoaderExceptions => Common.Instance.LoaderExceptions.ToArray();

        /// <summary>
        /// Find a type in an assembly
        /// </summary>
        /// <param name="dll">Assembly to find</param>
        /// <param name="baseType">Type to find</param>
        /// <returns>The type</returns>
        private Type HasType(Assembly dll, Type baseType)
        {
            Type[] types;
            try
            {
                types = dll.GetTypes();
                Common.Instance.LoaderExceptionsThrown = false;
            }
            catch (ReflectionTypeLoadException ex)
            {
                // A failed load records the assembly and its loader exceptions and reports no
                // match, which HasAddinAttribute treats as that base type not being found.
                Common.Instance.LoaderExceptionsThrown = true;
                Common.Instance.LoaderFailedAssemblies.Add(dll);
                Common.Instance.LoaderExceptions.AddRange(ex.LoaderExceptions);
                return null;
            }
            catch (Exception ex)
            {
                Common.Instance.LoaderExceptionsThrown = true;
                Common.Instance.LoaderFailedAssemblies.Add(dll);
                Common.Instance.LoaderExceptions.Add(ex);
                return null;
            }
            // Only the direct base type is compared, by full name.
            foreach (Type t in types)
                if (t.IsPublic && !t.IsAbstract)
                    if (t.BaseType?.FullName == baseType?.FullName)
                        return t;
            return null;
        }

    }
}
