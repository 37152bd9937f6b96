// Stands in for the DOTween tween library: the component shortcut tweens (DOFade, DOMove, ...) the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
using FT = DG.Tweening.Core.TweenerCore<float, float, DG.Tweening.Plugins.Options.FloatOptions>;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static FT F(Object o, DOGetter<float> g, DOSetter<float> s, float end, float d) =>
            new(o, g, s, end, d, (a, b, x) => a + (b - a) * x, (a, b) => a + b);
        internal static TweenerCore<Vector3, Vector3, VectorOptions> V(Object o, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d) =>
            new(o, g, s, end, d, (a, b, x) => a + (b - a) * x, (a, b) => a + b);

        static Color A(Color c, float a) { c.a = a; return c; }
        static FT G(Graphic g, float end, float d) => F(g, () => g.color.a, a => g.color = A(g.color, a), end, d);

        // Fades only change alpha, so other tweens or code may change the colour meanwhile.
        public static FT DOFade(this Image target, float endValue, float duration) => G(target, endValue, duration);
        public static FT DOFade(this Text target, float endValue, float duration) => G(target, endValue, duration);
        public static FT DOFade(this SpriteRenderer target, float endValue, float duration) =>
            F(target, () => target.color.a, a => target.color = A(target.color, a), endValue, duration);
        public static FT DOFade(this Outline target, float endValue, float duration) =>
            F(target, () => target.effectColor.a, a => target.effectColor = A(target.effectColor, a), endValue, duration);
        public static FT DOFade(this AudioSource target, float endValue, float duration) =>
            F(target, () => target.volume, v => target.volume = v, endValue, duration);

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration) =>
            V(target, () => target.position, v => target.position = v, endValue, duration);

        // Single-axis moves set only their axis, so tweens on other axes of the same transform can overlap.
        public static FT DOMoveX(this Transform target, float endValue, float duration) =>
            F(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);
        public static FT DOMoveY(this Transform target, float endValue, float duration) =>
            F(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);
        public static FT DOLocalMoveX(this Transform target, float endValue, float duration) =>
            F(target, () => target.localPosition.x, x => { var p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration);
        public static FT DOScaleY(this Transform target, float endValue, float duration) =>
            F(target, () => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);

        // Tweens the Euler angles; unless relative, each angle turns the short way (at most 180 degrees).
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration) =>
            new(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration,
                (a, b, x) => a + (b - a) * x, (a, b) => a + b,
                (s, e) => { e.x = s.x + W(e.x - s.x); e.y = s.y + W(e.y - s.y); e.z = s.z + W(e.z - s.z); return e; });

        static float W(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }
    }
}
