/*
 * Reads a frame-rate lock from the command line at startup. If the first argument is -fpslock
 * followed by an integer, it enables the FPS counter, forces that rate on it, sets the
 * application's target frame rate and turns vsync off. Any exception is swallowed.
 */
using System;
using UnityEngine;

namespace Station.CommandLine
{
    public class ForceFPS : MonoBehaviour
    {
        [SerializeField]
        private CodeStage.AdvancedFPSCounter.AFPSCounter counter;

		void Start()
		{
            try
            {
                if (counter != null)
                {
                    var args = System.Environment.GetCommandLineArgs();
                    int fpsTarget;
                    // args[0] is the executable path, so the flag must come first, e.g. "-fpslock
                    // 30".
                    if (args.Length >= 3
                        && args[1] == "-fpslock"
                        && int.TryParse(args[2], out fpsTarget))
                    {
                        counter.enabled = true;
                        counter.ForcedFrameRate = fpsTarget;
                        counter.ForceFrameRate = true;
                        Application.targetFrameRate = fpsTarget;
                        QualitySettings.vSyncCount = 0;
                    }
                }
            }
            catch { }
		}
	}
}
