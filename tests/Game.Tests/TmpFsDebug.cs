using Xunit;
using Xunit.Abstractions;
namespace Game.Tests
{
    public class TmpFsDebug
    {
        private readonly ITestOutputHelper o; public TmpFsDebug(ITestOutputHelper o) { this.o = o; }
        [Fact]
        public void TmpTwice()
        {
            for (int k = 0; k < 2; k++)
            {
                var host = Session.Play(4);
                o.WriteLine("=== " + k + " errors " + UnityEngine.Engine.ErrorCount);
                o.WriteLine(host.Run("show"));
                o.WriteLine("errors " + UnityEngine.Engine.ErrorCount + " quit " + host.Quit);
            }
        }
    }
}
