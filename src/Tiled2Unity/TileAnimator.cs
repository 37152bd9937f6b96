/*
 * Shows a mesh only during its slice of a looping animation: a timer wraps at TotalAnimationTime,
 * and the renderer is enabled while the timer is from StartTime up to StartTime plus Duration.
 */
using UnityEngine;

namespace Tiled2Unity
{
    public class TileAnimator : MonoBehaviour
    {
        public float StartTime = -1;
        public float Duration = -1;
        public float TotalAnimationTime = -1;

        private float timer;
        private MeshRenderer meshRenderer;

        void Awake()
        {
            this.meshRenderer = this.GetComponent<MeshRenderer>();
        }

        void Start()
        {
            this.timer = 0;
        }

        void Update()
        {
            timer += Time.deltaTime;
            // With a total of 1.0, a timer of 2.3 wraps to 0.3.
            while (timer > TotalAnimationTime)
            {
                timer -= TotalAnimationTime;
            }

            this.meshRenderer.enabled = timer >= this.StartTime && timer < (this.StartTime + Duration);
        }
    }
}
