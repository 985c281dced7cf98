using System;
using Autofac;
using MIDALIA.Core.ApiHandlers;
using MIDALIA.Core.ViewModels.Menu;

namespace MIDALIA.Core
{
    /// <summary>
    /// Holds the app's container: the view models and services that pages and navigation resolve.
    /// </summary>
    public static class App
    {
        public static IContainer Container { get; private set; }

        /// <summary>
        /// Registers every view model of Core and the API client, then what the platform adds.
        /// </summary>
        public static void Build(Action<ContainerBuilder> register)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAssemblyTypes(typeof(App).Assembly).Where(t => t.Name.EndsWith("ViewModel"));
            builder.RegisterType<ApiClient>().SingleInstance();
            // The phone menu resolves its view model itself, and navigation shows it the same one.
            builder.RegisterType<MenuViewModel>().SingleInstance();
            register(builder);
            Container = builder.Build();
        }
    }
}
