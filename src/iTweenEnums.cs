/// <summary>
/// Names easing curves with fixed values 0 to 32; the tutorial passes them to MoveTo and names them
/// as strings in iTween hashes.
/// </summary>
public enum EaseType {
	easeInQuad = 0,
	easeOutQuad = 1,
	easeInOutQuad = 2,
	easeInCubic = 3,
	easeOutCubic = 4,
	easeInOutCubic = 5,
	easeInQuart = 6,
	easeOutQuart = 7,
	easeInOutQuart = 8,
	easeInQuint = 9,
	easeOutQuint = 10,
	easeInOutQuint = 11,
	easeInSine = 12,
	easeOutSine = 13,
	easeInOutSine = 14,
	easeInExpo = 15,
	easeOutExpo = 16,
	easeInOutExpo = 17,
	easeInCirc = 18,
	easeOutCirc = 19,
	easeInOutCirc = 20,
	linear = 21,
	spring = 22,
	easeInBounce = 23,
	easeOutBounce = 24,
	easeInOutBounce = 25,
	easeInBack = 26,
	easeOutBack = 27,
	easeInOutBack = 28,
	easeInElastic = 29,
	easeOutElastic = 30,
	easeInOutElastic = 31,
	punch = 32
}

/// <summary>
/// Two repeat modes for a tween, with loop as 0 and pingPong as 1.
/// </summary>
public enum LoopType {
	loop = 0,
	pingPong = 1
}
