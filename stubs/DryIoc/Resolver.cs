// Stand-in for DryIoc's resolver contracts (DryIoc is not served here).
using System;

namespace DryIoc
{
    public interface IResolver
    {
        object Resolve(Type serviceType);
    }

    public interface IResolverContext : IResolver
    {
    }

    public static class Resolver
    {
        public static TService Resolve<TService>(this IResolver resolver)
        {
            return (TService)resolver.Resolve(typeof(TService));
        }
    }
}
