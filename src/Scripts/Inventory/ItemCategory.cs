// The kinds of items: shells, internal and upgrade items are kept, crystals and minimals are tracked per level
public enum ItemCategory { Shell, Internal, Upgrade, Crystal, Minimal }
