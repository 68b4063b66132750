/*
 * Sets progress to 1 when the storage manager raises StorageOpened between Start and Stop.
 * GetAction builds an action that closes the quest window and the quest list window without
 * animation. If the level select scene is not active, the action loads it and passes the arrow
 * step to LoadScene as its callback. Otherwise it points the arrow at the storage button at once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elvevan.HM4
{
    public class StorageOpenedQuestTask : TriggerOnceAbstractQuestTask, IQuestTaskWithAction
    {
        StorageManager sm;

        public StorageOpenedQuestTask(StorageManager sm)
        {
            this.sm = sm;
        }

        public System.Action GetAction()
        {
            // The arrow step ignores its argument, so it serves both as the LoadScene callback and
            // as a direct call with null. The arrow is removed after 5 seconds by a delayed
            // "HideArrow" invoke.
            Action<object> showArrowAction = (x) =>
            {
                var button = GameObject.Find("Storage Button");
                if (button != null)
                {
                    Core.Instance.dialogueManager.ShowArrow(button.transform.position,
                        DialogueManager.DialogueArrow.DOWN, 0.5f);
                    Core.Instance.dialogueManager.Invoke("HideArrow", 5f);
                }
                else
                {
                    Debug.LogError("StorageOpenedQuestTask was trying to find a gameobject with named " +
                        "'Storage Button' but couldn't found one, cancelled showing arrow");
                }
            };
            return () =>
            {
                // Both quest windows are looked up by object name, so they must exist when the
                // action runs.
                var questView = GameObject.Find("WQuestView").GetComponent<WindowController>();
                Core.Instance.windowManager.CloseWindow(questView, useAnim: false);
                questView = GameObject.Find("WQuestListView").GetComponent<WindowController>();
                Core.Instance.windowManager.CloseWindow(questView, useAnim: false);
                // The active scene's name is compared with the SceneID.LevelSelectScene enum name,
                // so the scene must carry exactly that name.
                if (SceneManager.GetActiveScene().name != SceneID.LevelSelectScene.ToString())
                    Core.Instance.LoadScene(SceneID.LevelSelectScene, showArrowAction);
                else
                    showArrowAction(null);
            };
        }

        public string GetActionLabel()
        {
            return "show_me";
        }

        public override void Start()
        {
            sm.StorageOpened += StorageOpenedHandler;
        }

        public override void Stop()
        {
            sm.StorageOpened -= StorageOpenedHandler;
        }

        void StorageOpenedHandler(object o)
        {
            SetProgress(1);
        }
    }
}
