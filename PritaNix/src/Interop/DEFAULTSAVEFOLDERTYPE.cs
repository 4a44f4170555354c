/*
 * Default save folder choice, numbered 1 to 3 with no zero member.
 */
namespace PritaNix.Interop {
	internal enum DEFAULTSAVEFOLDERTYPE {
		DSFT_DETECT = 1,
		DSFT_PRIVATE,
		DSFT_PUBLIC,
	}
}
