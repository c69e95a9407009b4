/*
 * Loads a SaveTestObject from JSDataStorage named "testData2" into a field for inspection, then
 * saves or deletes it through that storage; call LoadTestObject first, as save and delete skip
 * storage while TestObj is null.
 */
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using UnityEngine;

namespace Assets.Scripts.Core.Saving.test {
    public class SaveTestComponent : MonoBehaviour, IInspectable {

        protected JSDataStorage<SaveTestObject> TestObj = null;
        [HideInInspector]
        public bool DataLoaded;
        [ConditionalHide(nameof(DataLoaded))]
        public SaveTestObject data; //just for editor inspection.
        public void LoadTestObject() {
            TestObj = new JSDataStorage<SaveTestObject>("testData2", null);
            data = TestObj.Data;
            DataLoaded = true;
        }
        public void SaveTestObject() {
            if (TestObj != null) {
                TestObj.Save();
            }
        }
        public void DeleteTestObject() {
            if (TestObj != null) {
                TestObj.DeleteData();
            }
            // Resetting all three fields returns the component to its unloaded state, so saves do
            // nothing until LoadTestObject runs again.
            TestObj = null;
            data = null;
            DataLoaded = false;
        }
    }
}
