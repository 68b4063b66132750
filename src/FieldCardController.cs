/*
 * Builds the tableau from a layout and decides whether a tapped field card may be solved.
 * InitFieldCard picks a prefab for each layout type string, counts water cards, and keeps separate
 * lists of sand and wood cards so the bulk toggles can reach them. CheckIfCardSolvable is the gate
 * SolitaireSceneController uses for each tap. On success it calls card.solve and, except for tool
 * cards, hands the card to DrawController.SolveCard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class FieldCardController : MonoBehaviour
{
    public SolitaireSceneController solitaireSceneController;
    [HideInInspector]
    public List<CardObject> cards;
    List<CardObject> sandCards;
    List<CardObject> woodCards;
    /// <summary>
    /// Wood cards cannot be solved while this is false.
    /// </summary>
    public bool toolSolved;
    /// <summary>
    /// While above zero, sand cards are refused here and skipped by the draw helper.
    /// </summary>
    public int waterCardLeft;
    private void Awake() {
        cards = new List<CardObject>();
        sandCards = new List<CardObject>();
        woodCards = new List<CardObject>();
        toolSolved = false;
        waterCardLeft = 0;
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void InitFieldCard(SolitaireLayout layout) {
        GameObject prefab = solitaireSceneController.prefabCard;
        for (var i = 0; i < layout.cards.Count; i++) {
            // A null type, or one matching no listed case, uses the plain card prefab.
            if (layout.cards[i].type != null) {
                switch (Utilities.ParseEnum<CardObject.Type>(layout.cards[i].type)) {
                    case CardObject.Type.Sand:
                        prefab = solitaireSceneController.prefabSandCard;
                        break;
                    case CardObject.Type.Water:
                        prefab = solitaireSceneController.prefabWaterCard;
                        waterCardLeft+=1;
                        break;
                    case CardObject.Type.Wood:
                        prefab = solitaireSceneController.prefabWoodCard;
                        break;
                    case CardObject.Type.Stone:
                        prefab = solitaireSceneController.prefabStoneCard;
                        break;
                    default:
                        prefab = solitaireSceneController.prefabCard;
                        break;
                }
            } else {
                prefab = solitaireSceneController.prefabCard;
            }

            CardObject cardObj = Instantiate(prefab, transform).GetComponent<CardObject>();
            cardObj.Init(solitaireSceneController, layout.cards[i]);
            cards.Add(cardObj);
            // The lists are filled from the type that Init set on the card, not from the layout
            // string.
            if (cardObj.type == CardObject.Type.Sand) {
                sandCards.Add(cardObj);
            }
            if (cardObj.type == CardObject.Type.Wood) {
                woodCards.Add(cardObj);
            }
        }
    }

    public void EnableAllSandCard(){
        for (int i = 0; i < sandCards.Count; i++) {
            sandCards[i].removeSand();
        }
    }

    public void DisableAllSandCard() {
        for (int i = 0; i < sandCards.Count; i++) {
            sandCards[i].enableSand();
        }
    }

    public void EnableAllWoodCard() {
        for(int i = 0; i < woodCards.Count; i++) {
            woodCards[i].removeWood();
        }
    }

    public bool CheckIfCardSolvable(CardObject card) {
        if (card.state == CardObject.State.Close || card.state == CardObject.State.Solved) return false;
        if (card.type == CardObject.Type.Wood && !toolSolved)  return false;
        if (card.type == CardObject.Type.Sand && waterCardLeft > 0)  return false;
        // The distance to the top pile number must be 1 or 12, so 13 and 1 count as neighbours. A
        // top of 5 accepts 4 or 6, a top of 1 accepts 13, and an equal number is refused. Tool
        // cards skip this test.
        if (card.type != CardObject.Type.Tool && (Math.Abs(card.number - solitaireSceneController.drawController.currentNumber) > 1 && Math.Abs(card.number - solitaireSceneController.drawController.currentNumber) < 12 || Math.Abs(card.number - solitaireSceneController.drawController.currentNumber) == 0)) {
            return false;
        }
        // Checked last, so a flipping card is refused before solve changes anything.
        if(card.isFlipping) return false;
        card.solve();
        if (card.type != CardObject.Type.Tool) {
            solitaireSceneController.drawController.SolveCard(card);
        }
        return true;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
