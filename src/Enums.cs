/// <summary>ICT.Invoke fixes their meaning: Idle stops, Loop restarts, Once closes.</summary>
public enum ICTType { Idle, Loop, Once }

/// <summary>Scene names.</summary>
public enum GameScene { Loading, RealStartScene, UI }

/// <summary>Playable maps; DailyMap stays last (GameController.RandomGameMap).</summary>
public enum GameMap { Map01, Map02, DailyMap }

public enum Platform { Unknown, Android, Google }

/// <summary>Slot order of the equipped guns.</summary>
public enum GunTypes { SniperRifle, SecondaryGun, RPG }
