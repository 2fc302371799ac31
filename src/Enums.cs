public enum GAME_STATE { PLAY, GAMEOVER }

// The order is the lane count's and the leaderboards' order.
public enum DIFFICULT { EASY, NORMAL, HARD, HELL }

public enum POPUP_RESULT { MAIN, RETRY }

public enum WATERFALL_SIDE { DOWN, UP, LEFT, RIGHT }
