/*
 * Sets progress to 1 when the decor manager raises ObserverUsed between Start and Stop. GetAction
 * builds the "Show Me" action. That action closes the quest window and the quest list window
 * without animation. If the home scene is not active, it loads that scene and passes the arrow
 * step to LoadScene as its callback. Otherwise it shows the arrow at once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elvevan.HM4
{
    public class ObserveModeQuestTask : TriggerOnceAbstractQuestTask, IQuestTaskWithAction
    {
        DecorManager manager;

        public ObserveModeQuestTask(DecorManager manager)
        {
            this.manager = manager;
        }

        public System.Action GetAction()
        {
            // The arrow step ignores its argument, so it works both as the LoadScene callback and
            // as a direct call with null. The arrow is hidden after 5 seconds by a delayed
            // "HideArrow" invoke.
            Action<object> showArrowAction = (x) =>
            {
                var button =  GameObject.Find("btn_observe");
                if (button != null)
                {
                    Core.Instance.dialogueManager.ShowArrow(button.transform.position,
                        DialogueManager.DialogueArrow.DOWN, 0.5f);
                    Core.Instance.dialogueManager.Invoke("HideArrow", 5f);
                }
                else
                {
                    Debug.LogError("ObserveModeQuestTask was trying to find a gameobject with named " +
                        "'btn_observe' but couldn't found one, cancelled showing arrow");
                }
            };
            return () =>
            {
                // Both windows are looked up by name, so they must exist in the loaded scenes when
                // the action runs.
                var questView = GameObject.Find("WQuestView").GetComponent<WindowController>();
                Core.Instance.windowManager.CloseWindow(questView, useAnim: false);
                questView = GameObject.Find("WQuestListView").GetComponent<WindowController>();
                Core.Instance.windowManager.CloseWindow(questView, useAnim: false);
                // The active scene's name is compared with the SceneID.HomeScene enum name, so the
                // scene must be named exactly like that enum member.
                if (SceneManager.GetActiveScene().name != SceneID.HomeScene.ToString())
                    Core.Instance.LoadScene(SceneID.HomeScene, showArrowAction);
                else
                    showArrowAction(null);
            };
        }

        public string GetActionLabel()
        {
            return "Show Me";
        }

        public override void Start()
        {
            manager.ObserverUsed += ObserverUsedHandler;
        }

        public override void Stop()
        {
            manager.ObserverUsed -= ObserverUsedHandler;
        }

        void ObserverUsedHandler(object sender)
        {
            SetProgress(1);
        }
    }
}
