using Assets.Scripts.Core.Utils;
using Xunit;

namespace Tests
{
    public class SignallingIntTests
    {
        [Fact]
        public void AssignmentDispatchesNewAndOldValue()
        {
            var value = new SignallingInt();
            int seenNew = -1, seenOld = -1;
            value.ChangeSignal.AddListener((n, o) => { seenNew = n; seenOld = o; });
            value.Value = 5;
            Assert.Equal(5, seenNew);
            Assert.Equal(0, seenOld);
        }
    }
}
