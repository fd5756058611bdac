// Stand-in for the composition framework that loads modules (not served here): one container
// for the process; a batch records a factory for each service type in it.
namespace EnCore
{
    public interface ICompositionBatch
    {
        void Add<T>(Func<T> factory);
    }

    public class CompositionBatch : ICompositionBatch
    {
        public void Add<T>(Func<T> factory) => System.Service<T>.Instance = new(factory);
    }

    public abstract class Module
    {
        public abstract void RegisterServices(ICompositionBatch batch);
    }
}

namespace System
{
    public static class CompositionBatchExtentionMethods
    {
        public static void Register<T>(this EnCore.ICompositionBatch batch, Func<T> factory) => batch.Add(factory);
    }

    public static class Service<T>
    {
        internal static Lazy<T>? Instance;

        public static T GetInstance() =>
            (Instance ?? throw new InvalidOperationException($"{typeof(T)} is not registered")).Value;
    }
}
