[System.Serializable]
public class ItemSlot {
  public ItemObj item;
  public int amount;

  public ItemSlot(ItemObj _item, int _amount) {
    item = _item;
    amount = _amount;
  }
}
