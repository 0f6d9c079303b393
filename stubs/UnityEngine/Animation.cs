// Stand-in for the Unity engine (UnityEngine): Animator, playing one 1 s placeholder clip from the time its object was activated.

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        private float activatedAt;

        public void SetTrigger(string name) {
        }

        // Clip lengths since activation, at the current speed.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.normalizedTime = (Time.time - activatedAt) * speed;
            return info;
        }

        internal override void OnActivated() {
            activatedAt = Time.time;
        }
    }
}
