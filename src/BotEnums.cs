/// <summary>
/// Enums for a bot's kind, its current state and its weapon.
/// </summary>
public enum BotType { camper, melee }

public enum BotState { run, sitting, action }

public enum BotWeaponType { melle, gun }
