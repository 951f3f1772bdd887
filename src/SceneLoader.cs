/*
 * Loads and unloads scenes behind a fade, one coroutine per LoadScenes call. It snapshots the open
 * scenes, fades in until the overlay reaches Loading, then unloads every snapshot scene whose name
 * matches any pattern except Root. It loads the requested scenes additively in list order, runs
 * OnLoadEnd, which must not be null, and fades out until Game. isLoading stays true for the whole
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GARTADOR
{
    public class SceneLoader : MonoBehaviour
    {
        public FadeScreen screen;

        public bool isLoading { get; private set; }

        public void LoadScenes(IList<string> loadScenes, IList<string> unloadScenes, Action OnLoadEnd, bool isFirstLoad = false)
        {
            StartCoroutine(LoadNextScene(loadScenes, unloadScenes, OnLoadEnd, isFirstLoad));
        }

        List<Scene> getSceneList()
        {
            var scenes = new List<Scene>(SceneManager.sceneCount);
            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                scenes.Add(SceneManager.GetSceneAt(i));
            }

            return scenes;
        }

        bool isAnyKey()
        {
            return Input.GetKeyDown(KeyCode.Space);
        }

        public IEnumerator LoadNextScene(IList<string> loadScenes, IList<string> unLoadScenes, Action OnLoadEnd, bool isFirstLoad)
        {
            isLoading = true;

            // The snapshot is taken before anything loads, so scenes added below are never
            // candidates for unloading.
            var allScenes = getSceneList();

            yield return null;

            screen.FadeStart();
            while (!screen.isLoadingScreen())
            {
                // Except on the first load, the fade-in is skipped every frame; on the first load
                // only Space skips it.
                if (isAnyKey() || !isFirstLoad)
                {
                    screen.SkipFade();
                }
                yield return null;
            }

            var unLoadOperation = new List<AsyncOperation>();
            // Patterns are unanchored regular expressions, so a pattern matches if it appears
            // anywhere in the scene name.
            foreach (var scene in allScenes.Where(x => unLoadScenes.Any(s => new Regex(s).IsMatch(x.name))))
            {
                if(scene.name == "Root")
                {
                    continue;
                }
                unLoadOperation.Add(SceneManager.UnloadSceneAsync(scene));
            }

            // wait scenes unloaded.
            yield return new WaitWhile(() => unLoadOperation.Count(x => x != null && !x.isDone) != 0);

            foreach (var loadSceneName in loadScenes)
            {
                var op = SceneManager.LoadSceneAsync(loadSceneName, LoadSceneMode.Additive);
                // Each scene finishes loading before the next begins, so list order is load order.
                yield return new WaitWhile(() => op != null && !op.isDone);
            }

            OnLoadEnd.Invoke();

            screen.FadeEnd();
            while (!screen.isFadeOuted())
            {
                // On the way out only Space skips, even when the fade-in was skipped
                // automatically.
                if (isAnyKey())
                {
                    screen.SkipFade();
                }
                yield return null;
            }
            isLoading = false;
        }
    }
}
