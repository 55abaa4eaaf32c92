/*
 * Builds the Autofac container when Run is called, and Container stays null until then. Services
 * come from the assembly holding ValuatorService and are shared within each lifetime scope.
 */
using Autofac;
using ePen.Models;
using ePen.Services;
using ePen.Views;
using System.Linq;

namespace ePen.Helpers
{
    public static class Bootstrapper
    {
        private static IContainer _container;
        public static IContainer Container => _container;

        public static void Run()
        {
            SetAutofacContainer();
        }

        public static void SetAutofacContainer()
        {
            var builder = new ContainerBuilder();

            // Every concrete type in this assembly becomes resolvable as itself.
            builder.RegisterAssemblyTypes(System.Reflection.Assembly.GetExecutingAssembly());
            builder.RegisterAssemblyTypes(typeof(ValuatorService).Assembly)
               .Where(s => s.Name.EndsWith("Service"))
               .AsImplementedInterfaces()
               .InstancePerLifetimeScope();
            // The view is resolved once, when the Func itself is resolved, so every call of that
            // Func returns the same instance.
            builder.Register<System.Func<BookletHolderView>>(context =>
            {
                var view = context.Resolve<BookletHolderView>();
                return () => view;
            });

            _container = builder.Build();
        }
    }
}
