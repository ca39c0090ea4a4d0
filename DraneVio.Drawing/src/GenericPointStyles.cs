/*
 * Lists the named point symbol styles; SymbolPointSimple gives only some of them their own shape
 * and draws the rest, including the pictured ones, as a square.
 */
using System;

namespace DraneVio.Drawing
{
	/// <summary>
	/// Represents generic point symbols.
	/// </summary>
	[Serializable]
	public enum GenericPointStyles
	{
        /// <summary>
        /// Values run from zero in listed order, so inserting a name shifts every later number.
        /// </summary>
        CIRCLE1, CIRCLE2, CIRCLE3, SQUARE, TRIANGLE, RAMP,
        DIAMOND, STAR, CROSS, X, PUSHPIN1, PUSHPIN2, PUSHPIN3,
        PUSHPIN4, PUSHPIN5, ARROW1, ARROW2, ARROW3, AIRPLANE1,
        AIRPLANE2, CAR1, CAR2, BUS, TRAIN, HIGHWAYSHAPE1,
        HIGHWAYSHAPE2, RESTAREA, CAMPGROUND, HOUSE1, HOUSE2, BUILDING,
        H, EXCLAMATION, WAVE1, WAVE2, POSTOFFICE, PUB,
        DINING, SCHOOL, FLAG, SHOPPING, NUKE, MUG, FASTFOOD,
        CINEMA, DOLLAR, BOOK, MUSIC, MALE, FEMALE, UMBRELLA,
        SPA, MOUNTAINS, FISH, GOLFCLUB, DUMBBELL, STADIUM, COMPUTER,
        SPADE
	}
}
