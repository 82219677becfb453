// Stand-in for the DryIoc container (DryIoc is not served here): registrations of types, instances and
// factory delegates with constructor injection; Reuse.Singleton keeps the first resolved object, no reuse
// makes a new one on each resolve.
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
        private readonly HashSet<Type> _transients = new HashSet<Type>();

        public void Register<TService, TImplementation>(IReuse reuse = null)
            where TImplementation : TService
        {
            _factories[typeof(TService)] = () => Construct(typeof(TImplementation));
            SetReuse(typeof(TService), reuse);
        }

        public void Register<TService>(IReuse reuse = null)
        {
            Register<TService, TService>(reuse);
        }

        public void RegisterInstance<TService>(TService instance)
        {
            lock(_singletons)
                _singletons[typeof(TService)] = instance;
        }

        public void RegisterDelegate<TService>(Func<IResolverContext, TService> factory, IReuse reuse = null)
        {
            _factories[typeof(TService)] = () => factory(this);
            SetReuse(typeof(TService), reuse);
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
                if(!_transients.Contains(serviceType))
                    _singletons[serviceType] = created;
                return created;
            }
        }

        private void SetReuse(Type serviceType, IReuse reuse)
        {
            if(reuse == Reuse.Singleton)
                _transients.Remove(serviceType);
            else
                _transients.Add(serviceType);
        }

        /// <summary>
        /// Uses the public constructor with the most parameters; each parameter is resolved from the container.
        /// </summary>
        private object Construct(Type implementationType)
        {
            // Takes the constructor with the most parameters. DryIoc by default throws for a type
            // with more than one public constructor.
            var constructor = implementationType.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            // Here a dependency cycle recurses without end, whereas DryIoc reports it with a
            // ContainerException.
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
