// Estado general del nivel
public enum LevelState {
    Idle,
    Started,
    Ended
}

// Estado del nivel durante la partida
public enum LevelStartedState {
    NoStarted,
    Idle,
    Gameplay,
    Paused,
    CutScene
}

// Estado del nivel al terminar la partida
public enum LevelEndedState {
    NoEnded,
    Idle,
    CutScene
}
