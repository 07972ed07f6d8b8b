/// <summary>
/// Hands out z depths so that objects drawn on top of each other never share one. Each kind of
/// object has its own band (a smaller z is nearer the camera and drawn on top: rails at the back,
/// then goals, droplets, explosions, avatars, dodging avatars in front); within a band every call
/// gives the next depth and wraps around after the band's last one. A rail also draws 3 behind
/// its depth, so rail depths are 5 apart.
/// </summary>
public static class GlobalOpticalLayers {

	private static int railCounter, goalCounter, droppletInactivatedCounter, droppletColoredCounter, droppletEvilCounter,
		droppletFlashingCounter, generalExplosionCounter, avatarCounter, dodgingCounter;

	private static float getNextLayer(ref int counter, float bandStart, float step, int layersInBand) {
		float z = bandStart - step * counter;
		counter = (counter + 1) % layersInBand;
		return z;
	}

	public static float getNextRailLayer() {
		return getNextLayer (ref railCounter, -1f, 5f, 40);
	}

	public static float getNextGoalLayer() {
		return getNextLayer (ref goalCounter, -200f, 1f, 40);
	}

	public static float getNextDroppletInactivatedLayer() {
		return getNextLayer (ref droppletInactivatedCounter, -250f, 0.01f, 1000);
	}

	public static float getNextDroppletColoredLayer() {
		return getNextLayer (ref droppletColoredCounter, -260f, 0.01f, 1000);
	}

	public static float getNextDroppletEvilLayer() {
		return getNextLayer (ref droppletEvilCounter, -270f, 0.01f, 1000);
	}

	public static float getNextDroppletFlashingLayer() {
		return getNextLayer (ref droppletFlashingCounter, -280f, 0.01f, 1000);
	}

	public static float getNextGeneralExplosionLayer() {
		return getNextLayer (ref generalExplosionCounter, -290f, 0.1f, 100);
	}

	public static float getNextAvatarLayer() {
		return getNextLayer (ref avatarCounter, -300f, 1f, 20);
	}

	public static float getNextDodgingLayer() {
		return getNextLayer (ref dodgingCounter, -330f, 1f, 20);
	}
}
