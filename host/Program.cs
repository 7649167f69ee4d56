// The start: does the engine's part. It makes the first scene with the objects the game finds there
// rather than creates, runs a few simulated seconds of frames, then prints the screen stack and exits.
using System;
using FenbeNia;
using StandIn;
using UnityEngine;

new GameObject("AudioController").AddComponent<AudioController>();
new GameObject("UIFramework").AddComponent<UIFramework>();
new GameObject("BecomeOfferwallAds").AddComponent<BecomeOfferwallAds>();
new GameObject("CloudDataManager").AddComponent<CloudDataManager>();
new GameObject("UIManager").AddComponent<UIManager>();
Simulation.Run(3f);
BCSceneManager.Instance.LogStack();
foreach (Exception e in Simulation.Errors) Console.WriteLine(e);
return Simulation.Errors.Count == 0 ? 0 : 1;
