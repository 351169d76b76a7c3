// Where a stowaway is: in the inventory, riding the crab, or lost on death.
public enum PassengerState { Inventory, Equipped, Lost }
