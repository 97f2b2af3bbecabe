/*
 * Declares SpriteEffect, an attribute class with no members or data.
 */
using System;

public class SpriteEffect : Attribute {
	
}
