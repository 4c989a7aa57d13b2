/*
 * Declares, with no methods, inspector settings for a sled game built from text map assets: piece
 * models, easy, normal and hard TextAsset levels, the launch bar UI, and launch, goal, score and
 * checkpoint values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sled
{
    public class Controller : Game
    {
        [Header("References")]

        // Objetos auxiliares
        public GameObject sledModel;
        /// <summary>
        /// One model per terrain piece kind, named like the start, finish, planes, elevations,
        /// mounts and ramps keys that Editor writes.
        /// </summary>
        public GameObject startModel,
                            finishModel,
                            planeModel,
                            elevationModel,
                            mountModel,
                            rampModel;

        GameObject sled,
                    start,
                    finish;

        GameObject[] planes,
                    elevations,
                    mounts,
                    ramps;

        Vector3 startingPos;

        Player player;

        [Space]
        [Header("Game parameters")]
        // map paths
        public TextAsset[] easyLevels;
        public TextAsset[] normalLevels;
        public TextAsset[] hardLevels;

        [Header("Launch")]
        public GameObject launchBar;
        public RectTransform launchRectTransform;
        public Image launchFillImage;

        CameraFollowTarget cam;

        public float maxDistanceGoal = 1f;
        public int levelPoints = 15;

        public float maxChargeTime = 3;
        public float minSpeed = 20;
        public float maxSpeed = 50;

        [Header("Checkpoint")]
        public float CheckpositionWait = 2;
    }
}
