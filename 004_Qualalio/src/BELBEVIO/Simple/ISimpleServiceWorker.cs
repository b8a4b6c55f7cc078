namespace BELBEVIO.Simple
{
    /// <summary>
    /// The work a SimpleService runs: Init and Run on a thread of their own when the service
    /// starts, Cleanup when it stops.
    /// </summary>
    public interface ISimpleServiceWorker
    {
        void Init(string arg);
        void Run();
        void Cleanup();
    }
}
