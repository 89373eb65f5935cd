/*
 * Measures how much each group of loaded map prefabs costs to render by hiding one group at a time
 * and comparing frame times. test groups GameMapLoadedPrefab objects by prefab path, swaps the
 * terrain and directional lights for copies, closes the menu and starts a chain of three
 * delegates. test_start hides the group under test and runs the game. test_continue pauses,
 * records the frame time from FPS_Monitor and shows the group again, and test_end builds the
 * report. The first pass, at index -1, hides nothing and is the baseline; every pass shares the
 * locals captured by these closures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DorteTor;

namespace DorteTor {
    public sealed class PerformanceTest {

	    /// <summary>
	    /// Eager singleton; the test runs through static members, and the class has no instance
	    /// fields.
	    /// </summary>
	    private static readonly PerformanceTest instance = new PerformanceTest();
	    private PerformanceTest() { }
	    public static PerformanceTest Instance { get { return instance; } }

        /// <summary>
        /// Passed as the delay to InvokeRealTime.invoke, so it sets how long each measurement pass
        /// runs.
        /// </summary>
        public static int testTime = 5;
        /// <summary>
        /// Number of frames waited after the menu closes, between passes and before the report.
        /// </summary>
        public static int waitFrameCount = 50;
        /// <summary>
        /// Receives the finished report and has to be assigned before test starts, because test_end
        /// invokes it directly.
        /// </summary>
        public static EndFunction endFunction;

        public delegate void EndFunction(string output);

        private static InvokeRealTime.void_function test_start;
        private static InvokeRealTime.void_function test_continue;
        private static InvokeRealTime.void_function test_end;

        public static void test() {
            // The monitor is looked up by root path on each run, so an FPS_Monitor object has to
            // exist at the scene root.
            FPS_Monitor fpsMonitor = GameObject.Find("/FPS_Monitor").GetComponent<FPS_Monitor>();
            // The menu and game state are saved here so that test_end can put them back.
            GameObject activeMenu = GameSession.menuController.activeMenu;
            GameSession.GameState orig_gameState = GameSession.gameState;
            string gameCodeName = GameSession.mapChanger.currentMapName;
            // -1 marks the baseline pass with everything visible; 0 and up index testList.
            int currentTest = -1;

            Dictionary<string, List<GameObject>> objects = new Dictionary<string, List<GameObject>>();
            foreach (GameMapLoadedPrefab loadedObject in GameObject.FindObjectsOfType<GameMapLoadedPrefab>()) {
                // Prefabs whose path contains this literal are never grouped, so they stay visible
                // during every pass.
                if (loadedObject.info.prefabPath.Contains("privefen")) continue;
                // One entry per distinct prefab path; all instances of that prefab are hidden and
                // shown together.
                if (!objects.ContainsKey(loadedObject.info.prefabPath)) objects[loadedObject.info.prefabPath] = new List<GameObject>();
                objects[loadedObject.info.prefabPath].Add(loadedObject.gameObject);
            }
            // Fixes the group order, so averageRenderTime[i] belongs to testList[i].
            List<string> testList = new List<string>(objects.Keys);

            float[] averageRenderTime = new float[testList.Count];

            float averageRenderTimeOrig = 0;
            float fpsOrig = 0;

            // terrain

            GameObject terrainOrig = GameSession.mapChanger.gameMap.transform.GetComponentInChildren<Terrain>().gameObject;
            // The copy sits exactly where the original was and stays active while the original is
            // disabled; test_end destroys it and re-enables the original.
            GameObject terrain = GameObject.Instantiate(terrainOrig.gameObject);
            terrain.transform.position = terrainOrig.transform.position;
            terrain.transform.rotation = terrainOrig.transform.rotation;
            terrainOrig.SetActive(false);

            // directional lights

            List<GameObject> directionalLightList = new List<GameObject>();
            List<GameObject> directionalLightListOrig = new List<GameObject>();
            // Every object tagged DirectionalLight gets the same swap: a copy stays active, and
            // the original is disabled and remembered for test_end.
            foreach (GameObject o in GameObject.FindGameObjectsWithTag("DirectionalLight")) {
                directionalLightList.Add(GameObject.Instantiate(o));
                directionalLightListOrig.Add(o);
                o.SetActive(false);
            }

            // test

            test_continue = delegate() {
                // Runs after each pass: it pauses the game, stores that pass's frame time, shows
                // the hidden group again and schedules the next pass or the report.
                GameSession.gameState = GameSession.GameState.PAUSE;

                // add score
                float frameTime = fpsMonitor.totalTime / fpsMonitor.totalFrameCount;
                // Frame time is FPS_Monitor's total time over its frame count; for example, 5 s
                // over 250 frames gives 0.02 s, which is 50 FPS.
                if (currentTest == -1) {
                    averageRenderTimeOrig = frameTime;
                    fpsOrig = 1.0f / averageRenderTimeOrig;
                } else {
                    averageRenderTime[currentTest] = frameTime;
                    foreach (GameObject o in objects[testList[currentTest]]) {
                        o.SetActive(true);
                    }
                }

                currentTest++;
                // After the last group, currentTest equals testList.Count; with no groups at all,
                // the baseline is followed straight by the report.
                if (currentTest < testList.Count) {
                    InvokeRealTime.invokeAtFrame(test_start, waitFrameCount);
                } else {
                    InvokeRealTime.invokeAtFrame(test_end, waitFrameCount);
                }
            };
            test_end = delegate () {
                string ret = averageRenderTimeOrig * 1000 + " ms all objects\n\n";
                foreach (string s in objects.Keys) {
                    // Per group, the saving is the baseline minus the time with that group hidden:
                    // a 0.020 s baseline and 0.016 s hidden print 4.000 ms.
                    string ms = string.Format("{0:0.000} ms", 1000 * (averageRenderTimeOrig - averageRenderTime[testList.IndexOf(s)]));
                    float fpsTemp = 1.0f / averageRenderTime[testList.IndexOf(s)];
                    // The FPS column subtracts the other way round: 50 FPS at baseline and 62.5
                    // FPS hidden print (-12.50 FPS).
                    string fps = string.Format("({0:0.00} FPS)", fpsOrig - fpsTemp);
                    ret += ms + "  " + fps + "  " + s + "\n";
                }

                // Restores the terrain, then the lights, then the game state and saved menu,
                // before handing the report over.
                terrainOrig.SetActive(true);
                GameObject.Destroy(terrain);

                foreach (GameObject o in directionalLightList) {
                    GameObject.Destroy(o);
                }
                directionalLightList = null;
                foreach (GameObject o in directionalLightListOrig) {
                    o.SetActive(true);
                }
                GameSession.gameState = orig_gameState;
                GameSession.menuController.showMenu(activeMenu);
                endFunction(ret);
            };
            // Starts a pass: it runs the game with the group at currentTest hidden, or nothing
            // hidden on the baseline pass, then calls test_continue after testTime.
            test_start = delegate () {
                GameSession.gameState = GameSession.GameState.RUNNING;
                if (currentTest > -1) {
                    foreach (GameObject o in objects[testList[currentTest]]) {
                        o.SetActive(false);
                    }
                }
                InvokeRealTime.invoke(test_continue, testTime);
            };

            // The menu stays closed through all passes and is reopened by test_end.
            GameSession.menuController.closeActiveMenu();
            // Starts the chain; all further work runs from the scheduled delegates after test
            // returns.
            InvokeRealTime.invokeAtFrame(test_start, waitFrameCount);
        }
    }
}
