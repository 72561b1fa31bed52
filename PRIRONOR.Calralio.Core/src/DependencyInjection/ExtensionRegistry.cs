using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PRIRONOR.Calralio.Activity;
using PRIRONOR.Calralio.Connector;
using StructureMap;

namespace PRIRONOR.Calralio.Core.DependencyInjection
{
    /// <summary>
    /// Base of the registries that load extension assemblies from the deployment's Extension
    /// folders and register their public classes. A class that is an activity, executable, view
    /// model, tool, driver or one of the auxiliary types (the views) is registered under its full
    /// type name (a tool as one instance per container); any other class against each of its
    /// interfaces and base classes, as one instance per container when it is marked ISharedExtension
    /// or IUniqueExtension or is a device. Where several classes implement one interface, the later
    /// assembly's class is served; within one assembly a class served once per container wins over
    /// the others. A marked activity is, besides its name, served for the interfaces of its own assembly.
    /// </summary>
    public abstract class ExtensionRegistry : Registry
    {
        private static readonly List<string> ResolveFolders = new List<string>();

        private static readonly Type[] NamedTypes =
            { typeof(IActivity), typeof(IExecutable), typeof(IViewModel), typeof(ITool), typeof(IDriver) };

        private static readonly Type[] NotRegisteredAgainst =
            { typeof(ISharedExtension), typeof(IUniqueExtension), typeof(IConnector) };

        static ExtensionRegistry()
        {
            // Extension assemblies reference each other across the Extension folders, which the
            // runtime does not probe.
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                string fileName = new AssemblyName(args.Name).Name + ".dll";
                lock (ResolveFolders)
                {
                    string path = ResolveFolders.Select(folder => Path.Combine(folder, fileName)).FirstOrDefault(File.Exists);
                    return path == null ? null : Assembly.LoadFrom(path);
                }
            };
        }

        protected ExtensionRegistry(DeploymentInfo deploymentInfo)
        {
            if (deploymentInfo == null)
            {
                throw new ArgumentNullException(nameof(deploymentInfo));
            }

            lock (ResolveFolders)
            {
                foreach (string folder in new[] { deploymentInfo.SharedPath, deploymentInfo.DeviceClassPath, deploymentInfo.ConnectorPath, deploymentInfo.ToolsPath })
                {
                    if (!ResolveFolders.Contains(folder))
                    {
                        ResolveFolders.Add(folder);
                    }
                }
            }
        }

        /// <summary>
        /// All assemblies of a folder in ordinal order of their file names; none when the folder
        /// does not exist. Native libraries beside them (e.g. gRPC's) are no assemblies.
        /// </summary>
        protected static IEnumerable<Assembly> LoadAssemblies(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return Enumerable.Empty<Assembly>();
            }

            return Directory.GetFiles(folder, "*.dll").Where(IsAssembly).OrderBy(file => file, StringComparer.Ordinal).Select(Assembly.LoadFrom).ToList();
        }

        private static bool IsAssembly(string file)
        {
            try
            {
                AssemblyName.GetAssemblyName(file);
                return true;
            }
            catch (BadImageFormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// The assembly of that name from the first folder that holds it.
        /// </summary>
        protected static Assembly LoadAssembly(string name, params string[] folders)
        {
            string path = folders.Select(folder => Path.Combine(folder, name + ".dll")).FirstOrDefault(File.Exists);
            if (path == null)
            {
                throw new FileNotFoundException("The extension assembly " + name + " was not found.", name + ".dll");
            }

            return Assembly.LoadFrom(path);
        }

        /// <summary>
        /// The public concrete classes of the assemblies that the container can build. Classes that
        /// cannot be loaded here (e.g. views whose framework is missing) are left out.
        /// </summary>
        protected static IEnumerable<Type> ConcreteTypes(IEnumerable<Assembly> assemblies)
        {
            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(type => type != null).ToArray();
                }

                foreach (Type type in types.Where(CanBeBuilt))
                {
                    yield return type;
                }
            }
        }

        /// <param name="providedTypes">The services the parent container was handed as instances: no
        /// class of the assemblies replaces them.</param>
        protected void RegisterTypes(IEnumerable<Assembly> assemblies, IEnumerable<Type> auxiliaryTypes, ICollection<Type> providedTypes = null)
        {
            Type[] namedTypes = NamedTypes.Concat(auxiliaryTypes).ToArray();
            foreach (Type type in assemblies.SelectMany(assembly => ConcreteTypes(new[] { assembly }).OrderBy(IsServedOnce)))
            {
                Type[] names = namedTypes.Where(namedType => namedType.IsAssignableFrom(type)).ToArray();
                foreach (Type namedType in names)
                {
                    if (namedType == typeof(ITool))
                    {
                        // One instance per container: the core stops the tool it started, and the
                        // tool's view model, which asks for the tool's own class, gets the running one.
                        For(type).Singleton().Use(type);
                        For(namedType).Add("Instance of " + type.FullName, context => context.GetInstance(type)).Named(type.FullName);
                    }
                    else
                    {
                        For(namedType).Add(type).Named(type.FullName);
                    }
                }

                if (names.Any())
                {
                    if (IsServedOnce(type))
                    {
                        // A marked activity is also the one its part is handed for the part's own interfaces
                        // (a new one each time, as activities are).
                        foreach (Type serviceType in type.GetInterfaces().Where(serviceType => serviceType.Assembly == type.Assembly))
                        {
                            For(serviceType).Use(type);
                        }
                    }

                    continue;
                }

                Type[] serviceTypes = ServiceTypes(type).Where(serviceType => providedTypes == null || !providedTypes.Contains(serviceType)).ToArray();
                if (IsServedOnce(type))
                {
                    For(type).Singleton().Use(type);
                    foreach (Type serviceType in serviceTypes)
                    {
                        For(serviceType).Use("Instance of " + type.FullName, context => context.GetInstance(type));
                    }
                }
                else
                {
                    foreach (Type serviceType in serviceTypes)
                    {
                        For(serviceType).Use(type);
                    }
                }
            }
        }

        /// <summary>
        /// A public concrete class with a public constructor. Under Mono a class whose base or field
        /// type cannot be loaded (a view without its framework) throws when it is first looked at.
        /// </summary>
        private static bool CanBeBuilt(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && type.IsVisible && !type.IsGenericTypeDefinition && type.GetConstructors().Length > 0;
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }

        private static bool IsServedOnce(Type type)
        {
            return typeof(ISharedExtension).IsAssignableFrom(type) || typeof(IUniqueExtension).IsAssignableFrom(type) || typeof(IDevice).IsAssignableFrom(type);
        }

        private static IEnumerable<Type> ServiceTypes(Type type)
        {
            var baseTypes = new List<Type>();
            for (Type baseType = type.BaseType; baseType != null && baseType != typeof(object); baseType = baseType.BaseType)
            {
                baseTypes.Add(baseType);
            }

            return type.GetInterfaces().Concat(baseTypes).Where(serviceType =>
                !NotRegisteredAgainst.Contains(serviceType) && !serviceType.ContainsGenericParameters &&
                serviceType.Namespace != null && !serviceType.Namespace.StartsWith("System") && !serviceType.Namespace.StartsWith("Microsoft"));
        }
    }
}
