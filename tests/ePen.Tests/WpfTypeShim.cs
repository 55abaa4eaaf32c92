using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;

namespace ePen.Tests
{
    /// <summary>
    /// WPF does not exist on Linux, so the views' base type and XAML interface cannot load, and
    /// Bootstrapper.Run stops on its BookletHolderView registration. Before any test runs, this
    /// hands the runtime an empty System.Windows.Controls.UserControl, System.Windows.Media.Color and
    /// System.Windows.Markup.IComponentConnector under the assemblies' names, so the view types
    /// load (they are never created) and the container builds as it does in the program.
    /// </summary>
    internal static class WpfTypeShim
    {
        [ModuleInitializer]
        internal static void Install()
        {
            AssemblyLoadContext.Default.Resolving += (context, name) =>
                name.Name == "PresentationCore" ? Emit(name.Name, module => module.DefineType("System.Windows.Media.Color", TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.SequentialLayout, typeof(ValueType)))
                : name.Name == "PresentationFramework" ? Emit(name.Name, module => module.DefineType("System.Windows.Controls.UserControl", TypeAttributes.Public | TypeAttributes.Class))
                : name.Name == "System.Xaml" ? Emit(name.Name, module =>
                {
                    var connector = module.DefineType("System.Windows.Markup.IComponentConnector", TypeAttributes.Public | TypeAttributes.Interface | TypeAttributes.Abstract);
                    var attributes = MethodAttributes.Public | MethodAttributes.Abstract | MethodAttributes.Virtual | MethodAttributes.NewSlot | MethodAttributes.HideBySig;
                    connector.DefineMethod("Connect", attributes, typeof(void), new[] { typeof(int), typeof(object) });
                    connector.DefineMethod("InitializeComponent", attributes, typeof(void), Type.EmptyTypes);
                    return connector;
                })
                : null;
        }

        private static Assembly Emit(string assemblyName, Func<ModuleBuilder, TypeBuilder> defineType)
        {
            var builder = new PersistedAssemblyBuilder(new AssemblyName(assemblyName) { Version = new Version(10, 0, 0, 0) }, typeof(object).Assembly);
            defineType(builder.DefineDynamicModule(assemblyName)).CreateType();
            var stream = new MemoryStream();
            builder.Save(stream);
            stream.Position = 0;
            return AssemblyLoadContext.Default.LoadFromStream(stream);
        }
    }
}
