/*
 * Holds five string constants, each one escaped character, named after kinds of pad.
 */
using UnityEngine;

public class NXfontSymbols
{
    public const string Pad_Handheld = "\uE121";
    public const string Pad_JoyconDual = "\uE122";
    public const string Pad_JoyconLeft = "\uE128";
    public const string Pad_JoyconRight = "\uE129";
    public const string Pad_ProController = "\uE12C";
}
