/*
 * Provides a decaying camera shake. FX_Camera registers itself in the static CameraEffect.CameraFX
 * and records its position at Start. Every frame it places the camera at that stored position plus
 * an oscillating offset, whose force is eased toward zero. CameraEffect.Shake forwards a shake
 * only once an FX_Camera has registered, and the most recent one to start wins. FX_ShakeCamera
 * fires a shake with its Power when it starts.
 */
using UnityEngine;

namespace MagicalFX
{
    public class FX_Camera : MonoBehaviour {

        private Vector3 positionTemp;
        private Vector3 forcePower;


        void Start()
        {
            CameraEffect.CameraFX = this;
            // The camera is pinned here. Any other movement of this object is overwritten by
            // Update every frame.
            positionTemp = transform.position;
        }

        public void Shake( Vector3 power)
        {
            // Replaces any shake in progress rather than adding to it.
            forcePower = -power;
        }
        // Update is called once per frame
        void Update () {

            // At 60 frames per second the factor is about 0.083, so the force shrinks by roughly
            // 8% each frame.
            forcePower = Vector3.Lerp( forcePower, Vector3.zero, Time.deltaTime *  5 );

            // All three axes use the same cosine, so the offset swings along the line of
            // forcePower at a frequency set by 80 radians per second.
            transform.position = positionTemp + new Vector3(
                                     Mathf.Cos(Time.time* 80) * (forcePower.x),
                                     Mathf.Cos(Time.time* 80) * (forcePower.y),
                                     Mathf.Cos(Time.time* 80) * (forcePower.z)
                                                  
                                  );
        }
    }

    public static class CameraEffect
    {
        public static FX_Camera CameraFX;
        
        public static void Shake(Vector3 power)
        {
            if (CameraFX != null)
                CameraFX.Shake(power);
        }
    }

    public class FX_ShakeCamera : MonoBehaviour {

        public Vector3 Power = Vector3.up;

        void Start()
        {
            CameraEffect.Shake(Power);
        }
    }
}
