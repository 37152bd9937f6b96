/*
 * Sets a white _Color whose alpha is Opacity on this object's MeshRenderer through a
 * MaterialPropertyBlock. This runs on Awake and on each inspector change, and ExecuteInEditMode
 * makes it apply in the editor too.
 */
using UnityEngine;

namespace Tiled2Unity
{
    [ExecuteInEditMode]
    public class GPUInstancing : MonoBehaviour
    {
        [Range(0,1)]
        public float Opacity = 1;

        void Awake()
        {
            SetPropertyBlock();
        }

        void OnValidate()
        {
            SetPropertyBlock();
        }

        void SetPropertyBlock()
        {
            var meshRenderer = gameObject.GetComponent<MeshRenderer>();

            if (meshRenderer != null)
            {
                var block = new MaterialPropertyBlock();
                block.SetColor("_Color", new Color(1.0f, 1.0f, 1.0f, Opacity));

                meshRenderer.SetPropertyBlock(block);
            }
        }
    }
}
