/// <summary>
/// The amount is not checked, so zero or negative values are kept as given.
/// </summary>
public class ItemSlot(ItemObj item, int amount) {
  public ItemObj item = item;
  public int amount = amount;
}
