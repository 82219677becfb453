// Stand-in for the DryIoc container (DryIoc is not served here): registrations of types, instances and
// factory delegates, each resolved once (singletons) with constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DryIoc
{
    public class Container : IResolverContext
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        public void Register<TService, TImplementation>(IReuse reuse)
            where TImplementation : TService
        {
            _factories[typeof(TService)] = () => Construct(typeof(TImplementation));
        }

        public void Register<TService>(IReuse reuse)
        {
            Register<TService, TService>(reuse);
        }

        public void RegisterInstance<TService>(TService instance)
        {
            lock(_singletons)
                _singletons[typeof(TService)] = instance;
        }

        public void RegisterDelegate<TService>(Func<IResolverContext, TService> factory, IReuse reuse)
        {
            _factories[typeof(TService)] = () => factory(this);
        }

        public object Resolve(Type serviceType)
        {
            lock(_singletons)
            {
                if(_singletons.TryGetValue(serviceType, out var existing))
                    return existing;
                if(!_factories.TryGetValue(serviceType, out var factory))
                    throw new ContainerException($"Unable to resolve {serviceType}: it is not registered.");
                var created = factory();
                _singletons[serviceType] = created;
                return created;
            }
        }

        /// <summary>
        /// Uses the public constructor with the most parameters; each parameter is resolved from the container.
        /// </summary>
        private object Construct(Type implementationType)
        {
            var constructor = implementationType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }

    public interface IReuse
    {
    }

    public static class Reuse
    {
        public static readonly IReuse Singleton = new SingletonReuse();

        private sealed class SingletonReuse : IReuse
        {
        }
    }

    public class ContainerException : Exception
    {
        public ContainerException(string message)
            : base(message)
        {
        }
    }
}
