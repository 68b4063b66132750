/*
 * Shows tickets as a fill bar and a "current / max" label, plus a refill countdown while tickets
 * are not full. While enabled it listens to the ticket manager's display event. It also runs a
 * coroutine that refreshes the countdown every second.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TicketPanelController : GlobalPanelController
{
    public Slider fillBar;
    public TextMeshProUGUI refillText;

    public override void OnEnable()
    {
        Singleton<Core>.Instance.ticketManager.OnDisplayUpdated += OnDisplayUpdatedHandler;
        base.OnEnable();

        // Disabling this object stops the coroutine, so it is started again on each enable.
        StartCoroutine(UpdateRefillText());
    }

    public void OnDisable()
    {
        // Skipped while quitting, leaving the core singleton untouched.
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.ticketManager.OnDisplayUpdated -= OnDisplayUpdatedHandler;
        // Once this handler is removed, remaining listeners are invoked so they refresh.
        if (Singleton<Core>.Instance.ticketManager.OnDisplayUpdated != null)
        {
            Singleton<Core>.Instance.ticketManager.OnDisplayUpdated();
        }
    }

    public override void Start()
    {
        base.Start();
    }

    protected override void OnUpdateValue()
    {
        // Clamping keeps the bar between 0 and 1 when tickets exceed the maximum; e.g. 12 of 10
        // shows a full bar, while the label still reads 12 / 10.
        fillBar.value = Mathf.Clamp((float)valueDisplayed / SaveManager.playerData.maxTicket, 0f, 1f);
        text.SetText(Utilities.AddCommas((int)valueDisplayed) + " / " + SaveManager.playerData.maxTicket);
    }

    IEnumerator UpdateRefillText()
    {
        while (true)
        {
            if (!Singleton<Core>.Instance.ticketManager.isFull)
            {
                if (!refillText.gameObject.activeSelf)
                {
                    refillText.gameObject.SetActive(true);
                }
                refillText.SetText(Singleton<Core>.Instance.cooldownManager.GetCooldownString(CooldownID.Ticket, true));
            }
            else
            {
                refillText.gameObject.SetActive(false);
            }
            // Waits in scaled time, so the refresh slows or stops with Time.timeScale.
            yield return new WaitForSeconds(1);
        }       
    }

    private void OnDisplayUpdatedHandler()
    {
        UpdateValueToActualTotalValue();
        OnCompleteUpdateValue();
    }
}
