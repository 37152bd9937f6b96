using UnityEngine;

namespace Tiled2Unity
{
    /// <summary>
    /// Exists only during import; the Update below logs an error every frame while it remains.
    /// </summary>
    public class ImportBehaviour : MonoBehaviour
    {
        // Path to the Tiled2Unity XML file that this prefab was built with
        public string Tiled2UnityXmlPath = string.Empty;

        // Version of Tiled2Unity that is importing
        public string ExporterTiled2UnityVersion = "tiled2unity.version.not.set";

        // Because this component is not suppose to be left in the scene...
        void Update()
        {
            Debug.LogError(string.Format("ImportBehaviour based on '{0}' left in scene after importing. Check if import was successful and remove this object from scene {1}", Tiled2UnityXmlPath, this.gameObject.name));
        }
    }
}
