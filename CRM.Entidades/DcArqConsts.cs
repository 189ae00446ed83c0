using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace CRM.Entidades
{
    /// <summary>
    /// Finds the implementation of a contract (an interface of these entities) for the mode the
    /// program runs in: the one registered for it, else the single concrete class of the loaded
    /// assemblies that implements it (built with its optional arguments at their defaults).
    /// </summary>
    public static class DcArqConsts
    {
        private static readonly ConcurrentDictionary<Type, Func<object>> Implementacoes = new ConcurrentDictionary<Type, Func<object>>();

        public static void Registrar<T>(Func<T> criar) where T : class
        {
            Implementacoes[typeof(T)] = () => criar();
        }

        public static T GetClassForMode<T>() where T : class
        {
            var criar = Implementacoes.GetOrAdd(typeof(T), tipo =>
            {
                var implementacao = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(t => t != null); } })
                    .FirstOrDefault(t => t.IsClass && !t.IsAbstract && tipo.IsAssignableFrom(t));
                if (implementacao == null)
                    throw new InvalidOperationException($"Nenhuma implementação de {tipo.Name} foi carregada.");
                var construtor = implementacao.GetConstructors().OrderBy(c => c.GetParameters().Length).First();
                return () => construtor.Invoke(construtor.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray());
            });
            return (T)criar();
        }
    }
}
