// Does what the Unity player does with the first scene: creates its objects (the AdSystemFixed object, then the
// ApplicationStartPoint object), plays a few seconds of frames and prints the log.
using UnityEngine;

new GameObject("AdSystemFixed").AddComponent<Ads.AdSystemFixed>();
new GameObject("ApplicationStartPoint").AddComponent<ApplicationStartPoint>();
FrameLoop.Run(3f);
