/*
 * Runs the draw pile and the pile of solved cards. drawCard spawns a card from Resources, gives it
 * a number, animates it onto the placeholder and pushes it onto cardSolved. SolveCard sends a
 * field card to the same pile, and undo pops the top entry and reverses whichever of the two it
 * was. currentNumber tracks the top card's number and is what FieldCardController compares
 * against. Child slots named Draw Card0 to Draw Card5 show the remaining pile; only a slot holding
 * a BoxCollider2D can be tapped, and InitDrawCardController gives slot 5 the first one.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class DrawController : MonoBehaviour
{
    public SolitaireSceneController solitaireSceneController;
    public Transform cardSolvedPlaceHolderTransform;
    public TextMeshProUGUI drawLeftText, undoText;
    [HideInInspector]
    public int drawCardLeft, undoLeft;
    /// <summary>
    /// Stack of pile entries. Index 0 is the placeholder added in Start, and undo never removes it,
    /// so Peek after a pop still finds a card.
    /// </summary>
    public List<GameObject> cardSolved;
    public int currentNumber;

    /// <summary>
    /// Sorting order for the newest pile card. It starts at 7, rises with each card added and falls
    /// on undo, so the top card draws over the rest.
    /// </summary>
    private int orderLayer;
    /// <summary>
    /// Countdown of draws until getRandomDrawCardInfo forces a playable number; undo gives back
    /// what a draw took.
    /// </summary>
    private int drawHelperCount;

    private void Awake() {

    }

    // Start is called before the first frame update
    void Start()
    {
        cardSolved = new List<GameObject>();
        cardSolved.Add(cardSolvedPlaceHolderTransform.gameObject);
        orderLayer = 7;
    } 

    void Update() {

    }
    
    public void drawCard() {
        // Drawing breaks the combo, and setting it through the property also refreshes the labels.
        solitaireSceneController.ComboCount = 0;
        drawCardLeft -= 1;
        drawLeftText.SetText(drawCardLeft.ToString());
        orderLayer++;
        GameObject tmpCard = Instantiate(Resources.Load("SolitaireScene/Card"), transform)  as GameObject;
        tmpCard.GetComponent<CardObject>().type = CardObject.Type.DrawSlot;
        CardObject tmpCardObject = tmpCard.GetComponent<CardObject>();
        currentNumber = getRandomDrawCardInfo(tmpCardObject);

        Transform drawCardTransform;
        // With five or fewer left, the slot whose index equals the new count is hidden and the
        // slot below gets a collider as the new tappable top. Example: 6 left becomes 5, so slot 5
        // hides and slot 4 gets a collider; at 0, slot 0 hides and the end-game button appears.
        if (drawCardLeft <= 5) {
            drawCardTransform = GetTransformForSlot(drawCardLeft);
            drawCardTransform.gameObject.SetActive(false);
            if (drawCardLeft > 0) {
                if (GetTransformForSlot(drawCardLeft-1).gameObject.GetComponent<BoxCollider2D>() == null) {
                    GetTransformForSlot(drawCardLeft-1).gameObject.AddComponent<BoxCollider2D>();
                }
            } else {
                solitaireSceneController.showEndGameButton();
            }
        } else {
            // With more than five left, the top slot stays visible and is the spawn point.
            drawCardTransform = GetTransformForSlot(5);
        }
        Vector3 rotation = drawCardTransform.rotation.eulerAngles;
        // The card starts face-down with y at 180; z is negated because that flip mirrors the
        // slot's tilt.
        rotation.y = 180;
        rotation.z *= -1;

        tmpCard.transform.position = drawCardTransform.position;
        tmpCard.transform.rotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        tmpCard.transform.GetComponent<SpriteRenderer>().sortingLayerName = "Upper Objects";
        tmpCard.transform.GetComponent<SpriteRenderer>().sortingOrder = orderLayer;

        Vector3 middlePoint = new Vector3(2.4f, 0.9f, 0f);
        tmpCard.transform.DOLocalPath(new Vector3[]{middlePoint, cardSolvedPlaceHolderTransform.localPosition}, 1f, PathType.CatmullRom, PathMode.Full3D, 10);
        rotation = cardSolvedPlaceHolderTransform.rotation.eulerAngles;
        // Integer Range excludes the upper bound, so the tilt is -10 to 9 degrees.
        rotation.z += UnityEngine.Random.Range(-10, 10);
        rotation.y = 0;
        // Turning y back to 0 over one second shows the face; onFlipUpdate swaps the sprite
        // partway through.
        tmpCard.transform.DORotate(rotation, 1f).OnUpdate(()=>{
            onFlipUpdate(tmpCard); 
        });
        // The drawn card is still typed DrawSlot, so its collider is removed to stop a tap on it
        // from drawing again.
        Destroy(tmpCard.transform.GetComponent<BoxCollider2D>());
        cardSolved.Add(tmpCard);
    }

    public int getRandomDrawCardInfo(CardObject card) {
        // Integer Range excludes 13, so a plain draw is 1 to 12.
        int rangeNumber = UnityEngine.Random.Range(1, 13);
        drawHelperCount -= 1;
        // When the countdown hits zero, it restarts at 4 to 9. The draw then takes the first open
        // field card, skipping sand cards while water remains, and uses the next number up with 13
        // wrapping to 1: a 7 gives 8 and a 13 gives 1. If no card qualifies, the random number
        // stays.
        if (drawHelperCount == 0) {
            drawHelperCount = UnityEngine.Random.Range(4, 10);
            for (var i = 0; i < solitaireSceneController.fieldCardContainer.cards.Count; i++) {
                if (solitaireSceneController.fieldCardContainer.cards[i].state == CardObject.State.Open) {
                    int fieldCardNumber = solitaireSceneController.fieldCardContainer.cards[i].number;
                    if (solitaireSceneController.fieldCardContainer.cards[i].type == CardObject.Type.Sand && solitaireSceneController.fieldCardContainer.waterCardLeft > 0) {
                        continue;
                    }
                    rangeNumber = fieldCardNumber % 13 + 1;
                    break;
                }
            }
        }
        card.number = rangeNumber;
        // The key is a suit prefix plus the number, such as Club_8, and onFlipUpdate looks it up
        // in the atlas.
        card.spriteName = solitaireSceneController.getRandomCardVariant() + card.number;
        return card.number;
    }

    public void onFlipUpdate(GameObject go) {
        // The card passes edge-on near y 90 while turning to 0, so the face is set there where the
        // change is hidden. Marking it Solved keeps later updates from repeating the swap.
        if (go.transform.eulerAngles.y <= 92 && go.GetComponent<CardObject>().state != CardObject.State.Solved) {
            go.GetComponent<CardObject>().state = CardObject.State.Solved;
            go.GetComponent<SpriteRenderer>().sprite = solitaireSceneController.solitaireAtlas[go.GetComponent<CardObject>().spriteName];
        }
    }
    public void SolveCard(CardObject cardObject) {
        orderLayer++;
        currentNumber = cardObject.number;
        cardObject.transform.SetParent(transform);
        SpriteRenderer tmpSpriteRenderer = cardObject.gameObject.GetComponent<SpriteRenderer>();
        tmpSpriteRenderer.sortingLayerName = "Upper Objects";
        tmpSpriteRenderer.sortingOrder = orderLayer;

        // The arc passes over the placeholder at height 1 before landing on it.
        Vector3 middlePoint = new Vector3(
                                            cardSolvedPlaceHolderTransform.position.x, 
                                            1f, //constant, 
                                            cardSolvedPlaceHolderTransform.position.z
                                        );
        cardObject.transform.DOPath(new Vector3[]{middlePoint, cardSolvedPlaceHolderTransform.position}, 1f, PathType.CatmullRom, PathMode.Full3D, 10);
        Vector3 rotation = cardSolvedPlaceHolderTransform.rotation.eulerAngles;
        // An offset of -1090 to -1071 is about three full turns plus a small tilt. FastBeyond360
        // makes DOTween spin through those turns instead of taking the shortest way.
        rotation.z += UnityEngine.Random.Range(-1090, -1070);

        cardObject.transform.DORotate(rotation, 1f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad).OnComplete(()=>{
            // Only after landing does the card lose its collider and trigger the level check.
            cardObject.GetComponent<BoxCollider2D>().enabled = false;
            solitaireSceneController.CheckForLevelComplete();
        });
        cardSolved.Add(cardObject.gameObject);
    }

    public void undo() {
        // Nothing happens without undos left or when only the placeholder remains.
        if (undoLeft <= 0) {
            return;
        }

        if (cardSolved.Count == 1) {
            return;
        }

        undoLeft--;
        undoText.SetText(undoLeft.ToString());

        CardObject tmpCardObject = Utilities.Pop(cardSolved).GetComponent<CardObject>();
        if (tmpCardObject.type == CardObject.Type.DrawSlot) {
            // The card's running flight tween is stopped before the card is destroyed.
            if (DOTween.IsTweening(tmpCardObject.transform)) {
                DOTween.Kill(tmpCardObject.transform);
            }
            Destroy(tmpCardObject.gameObject);
            // Reverses drawCard's slot changes. Example: with 4 left, slot 3 loses its collider,
            // slot 4 reappears with one, and the count goes to 5.
            if (drawCardLeft <= 5) {
                if (drawCardLeft > 0) {
                    Destroy(GetTransformForSlot(drawCardLeft-1).gameObject.GetComponent<BoxCollider2D>());
                }
                GetTransformForSlot(drawCardLeft).gameObject.SetActive(true);
                if (GetTransformForSlot(drawCardLeft).gameObject.GetComponent<BoxCollider2D>() == null) {
                    GetTransformForSlot(drawCardLeft).gameObject.AddComponent<BoxCollider2D>();
                }
            }
            drawCardLeft++;
            drawLeftText.SetText(drawCardLeft.ToString());
            drawHelperCount++;
            solitaireSceneController.hideEndGameButton();
        } else {
            // A field card goes back to its place through restorePosition.
            tmpCardObject.restorePosition();
        }
        orderLayer--;
        // The new top, possibly the placeholder, decides which numbers are playable next.
        currentNumber = Utilities.Peek(cardSolved).GetComponent<CardObject>().number;
    }

    public void InitDrawCardController(int cardLeft, int undoLeft) {
        this.undoLeft = undoLeft;
        undoText.SetText(undoLeft.ToString());
        drawCardLeft = cardLeft;
        drawLeftText.SetText(cardLeft.ToString());
        GetTransformForSlot(5).gameObject.AddComponent<BoxCollider2D>();
        drawHelperCount = UnityEngine.Random.Range(4, 7);
        // The starting top number is 1 to 12 and is shown on the placeholder with a random suit.
        currentNumber = UnityEngine.Random.Range(1, 13);
        cardSolvedPlaceHolderTransform.GetComponent<CardObject>().number = currentNumber;
        cardSolvedPlaceHolderTransform.GetComponent<SpriteRenderer>().sprite = solitaireSceneController.solitaireAtlas[
            solitaireSceneController.getRandomCardVariant() + currentNumber
        ];
    }

    public Transform GetTransformForSlot(int id) {
        // Find returns null when no child has that name; the code uses ids 0 to 5.
        return transform.Find("Draw Card"+id);
    }

    /// <summary>
    /// Refills the count and shows all six slots again. Slots 0 to 4 lose their colliders, so slot
    /// 5, which keeps the collider from InitDrawCardController, stays the only tappable slot.
    /// </summary>
    public void RestockCard(int amount = 15) {
        drawCardLeft = amount;
        drawLeftText.SetText(drawCardLeft.ToString());
        for (int i = 0; i < 6; i++) {
            Transform tmp = GetTransformForSlot(i);
            tmp.gameObject.SetActive(true);
            if (i < 5) {
                Destroy(tmp.gameObject.GetComponent<BoxCollider2D>());
            }
        }
    }
}
