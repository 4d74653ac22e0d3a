// Stands in for Prism.Ioc (Prism.Core / Prism.Forms): the container abstraction that PrismApplication fills and the app registers its pages in.
using System;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        bool IsRegistered(Type type);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);

        /// <summary>Resolves <paramref name="type"/>, handing the given instances to any dependency of the given types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
    }
}
