using System;
using System.Collections.Generic;

public static class Inventory {
  public static List<ItemSlot> slots = new();
  public static Action UpdateStats;
  static Dictionary<string, Stat> stats = new();

  public static void PickupItem(ItemSlot slot) {
    // Slots of the same item merge, so 3 coins then 1 coin gives one slot of 4. A new slot is
    // stored itself, not copied.
    var same = slots.Find(s => s.item == slot.item);
    if (same != null) same.amount += slot.amount;
    else slots.Add(slot);
  }

  public static Stat GetStat(string name) {
    // An unknown name creates a stat at level 0 on first lookup.
    if (!stats.TryGetValue(name, out Stat stat)) stats[name] = stat = new Stat();
    return stat;
  }
}

public class Stat {
  public int Level;
}
