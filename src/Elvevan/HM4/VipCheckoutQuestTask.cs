/*
 * Sets progress to 1 when the VIP reward manager raises OnVipWindowOpened, so opening the VIP
 * window satisfies the task. GetAction builds an action that closes the quest window and the quest
 * list window without animation. If needed, it switches to the level select scene, handing the
 * arrow step to LoadScene. Otherwise it points the arrow at the shop button immediately.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Elvevan.HM4
{
    public class VipCheckoutQuestTask : TriggerOnceAbstractQuestTask, IQuestTaskWithAction
    {
        /// <summary>
        /// Stop unsubscribes from whatever instance this public field holds at that moment. It must
        /// still be the instance Start subscribed to, or the handler stays attached.
        /// </summary>
        public VIPRewardManager vipRewardManager;

        public VipCheckoutQuestTask(VIPRewardManager vipRewardManager)
        {
            this.vipRewardManager = vipRewardManager;
        }

        public System.Action GetAction()
        {
            Action<object> showArrowAction = (x) =>
            {
                // The arrow step ignores its argument, so it works both as the LoadScene callback
                // and as a direct call with null. The arrow is hidden after 5 seconds by a delayed
                // "HideArrow" invoke.
                var button = GameObject.Find("Shop Button");
                if (button != null)
                {
                    Core.Instance.dialogueManager.ShowArrow(button.transform.position,
                        DialogueManager.DialogueArrow.DOWN, 0.5f);
                    Core.Instance.dialogueManager.Invoke("HideArrow", 5f);
                }
                else
                {
                    Debug.LogError("VipCheckoutQuestTask was trying to find a gameobject with named " +
                        "'Shop Button' but couldn't found one, cancelled showing arrow");
                }
            };
            return () =>
            {
                // Both windows are found by object name and must be present when the action runs.
                var questView = GameObject.Find("WQuestView").GetComponent<WindowController>();
                Core.Instance.windowManager.CloseWindow(questView, useAnim: false);
                questView = GameObject.Find("WQuestListView").GetComponent<WindowController>();
                Core.Instance.windowManager.CloseWindow(questView, useAnim: false);

                // The comparison uses the SceneID.LevelSelectScene enum name, so the scene must be
                // named exactly after that member.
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
            vipRewardManager.OnVipWindowOpened += WindowOpenedHandler;
        }

        public override void Stop()
        {
            vipRewardManager.OnVipWindowOpened -= WindowOpenedHandler;
        }

        void WindowOpenedHandler()
        {
            SetProgress(1);
        }
    }
}
