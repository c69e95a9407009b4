using System;

namespace Assets.Scripts.Core.Saving.test
{
    /// <summary>
    /// The save object SaveTestComponent loads, saves and deletes; it holds no data of its own.
    /// </summary>
    [Serializable]
    public class SaveTestObject : ASaveObject
    {
        public override void WriteDefaults()
        {
        }
    }
}
