/*
 * Shows one inventory slot as a sprite and a count label, and passes UI events on to callbacks
 * that other code assigns. Child components are found lazily on the first UpdateSlot call, which
 * also loads one placeholder sprite shared by all slots.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemSlotScript : MonoBehaviour
{
    //===Variables
    private Image itemImage;
    private TextMeshProUGUI amount;
    private ItemSlot item = null;

    private bool init;
    private static Sprite empty;
    private static bool sInit;
    public Action click;
    public Action hover;
    public Action stophover;

    //===Static Constructor
    private static void SInit()
    {
        empty = Resources.Load<Sprite>("Empty");
        sInit = true;
    }

    //###################################################
    //Constructor
    //===Methods
    private void Init()
    {
        // Takes the second Image found, skipping the first one returned.
        itemImage = GetComponentsInChildren<Image>()[1];
        amount = GetComponentInChildren<TextMeshProUGUI>();
        init = true;
        if (!sInit)
            SInit();
        UpdateSlot(item);
    }

    //###################################################
    //===Getting
    public void UpdateSlot(ItemSlot slot)
    {
        if (!init)
            Init();
        if (slot == null)
        {
            // A null slot is drawn as empty: no item gives the placeholder sprite, and an amount
            // of -1 gives a blank label.
            slot = new ItemSlot(null, -1);
        }
        itemImage.sprite = slot.item?.sprite;
        if(slot.item == null)
            itemImage.sprite = empty;

        var amountText = slot.amount.ToString();
        if (slot.amount == -1)
            amountText = "";
        amount.text = amountText;

        item = slot;
    }

    //###################################################
    //===Interacting
    public void Click()
    {
        // Does nothing when no handler is assigned.
        click?.Invoke();
    }

    public void Hover()
    {
        hover?.Invoke();
    }

    public void StopHover()
    {
        stophover?.Invoke();
    }
}
