/*
 * Keeps a fixed table of tutorial step descriptors in a static array and hands it out through a
 * lazily filled accessor. The static initializer builds tutoset; the first read of tutorials
 * copies that reference into _tutorials, and every read returns it, so all callers share one
 * array. Each entry pairs a message with a TutorialType whose payload kind follows it: Point
 * arrays with POINT, BlockInfo arrays with BLOCKTYPE, LayerInfo arrays with LAYERTYPE, and two
 * plain numbers with ITEM. Nothing in the class reads, filters or changes entries; it only stores
 * and exposes them.
 */
using UnityEngine;
using Data;

/// <summary>
/// Holds no instance state, so any instance built through the public constructor sees the same
/// static table. Entries run in rising order of the first constructor argument, from 1 to 1101.
/// That value repeats only for 2, 3, 4 and 10, always in adjacent entries; for 2, 3 and 4 the
/// second argument goes 0 then 1, while both entries for 10, and every other entry, use 0. The
/// fourth argument and the TouchType move together across the table: each true entry uses
/// INTERACTION and each false one uses BUTTON.
/// </summary>
public class Tutorials
{
    /// <summary>
    /// Cache read and written only by the tutorials getter; it stays null until that getter first
    /// runs, then keeps pointing at whatever array tutoset held at that moment, even if tutoset
    /// were later given another array.
    /// </summary>
    static TutorialInfo.Tutorial[] _tutorials;
    /// <summary>
    /// Empty and not needed for the data: static initializers finish before any static member of
    /// the class is first used, whether or not an instance exists.
    /// </summary>
    public Tutorials()
    {}
    /// <summary>
    /// Returns the shared tutorial table. Arrays are reference types, so each call hands back the
    /// same array object, not a copy; storing into an element through it changes that entry for
    /// every later caller, and the class keeps no separate original to restore from.
    /// </summary>
    public static TutorialInfo.Tutorial[] tutorials
    {
        get {
            // True only on the first read: tutoset is already filled by the static initializer
            // when the getter runs, so the assignment below stores a non-null reference and this
            // branch is skipped from then on.
            if(_tutorials == null)
            {
                // Copies the reference only, so afterwards _tutorials and tutoset name one array.
                _tutorials = tutoset;
            }
            // Example: reading tutorials twice yields two references for which ReferenceEquals is
            // true, and neither read allocates.
            return _tutorials;
        }
    }
    /// <summary>
    /// ITEM entries pass 0 and then 0, 2, 3, 1 and 4, in table order, in place of an array; the
    /// seventh argument also takes a float, as 7.5f shows. In the opening POINT steps the number of
    /// points equals the count named in the message: 2, 5, 7 and 9. The step starting 5 reuses the
    /// BlockInfo values listed for 4,1 and 2,1. The entries starting 161 and 201 list the same
    /// twelve points, three 2 by 2 squares, and the 251 list is mirror symmetric around (4, 4) on
    /// both axes. Embedded \n splits messages into lines.
    /// </summary>
    static TutorialInfo.Tutorial[] tutoset = new TutorialInfo.Tutorial[]
    {
        new TutorialInfo.Tutorial(1 , 0 , "Tap 2 or more same colored \ngems to collect them!" , true , TouchType.INTERACTION , TutorialType.POINT , -5 ,
            new Point[]
            {
                new Point(3 , 3) ,
                new Point(3 , 4) 
            }
        ) , 
            
        new TutorialInfo.Tutorial(2 , 0 , "Tap 5 gems to create a ROCKET!" , true , TouchType.INTERACTION , TutorialType.POINT , -5 , 
            new Point[]
            {
                new Point(4 , 3) ,
                new Point(3 , 4) ,
                new Point(3 , 3) ,
                new Point(4 , 4) ,
                new Point(3 , 5)
            }
        ) , 
        
        new TutorialInfo.Tutorial(2 , 1 , "Excellent! Now tap the ROCKET \nand see what happens!" , true , TouchType.INTERACTION , TutorialType.BLOCKTYPE , -5 , 
            new BlockInfo[]
            {
                    new BlockInfo(2 , 1 , 0 , 0) , 
                    new BlockInfo(2 , 2 , 0 , 0)
            }
        ) , 
        
        new TutorialInfo.Tutorial(3 , 0 , "Tap 7 gems to create a BOMB!" , true , TouchType.INTERACTION , TutorialType.POINT , -6 , 
            new Point[]
            {
                new Point(4 , 4) ,
                new Point(3 , 4) ,
                new Point(4 , 5) ,
                new Point(5 , 4) ,
                new Point(3 , 3) ,
                new Point(4 , 3) ,
                new Point(5 , 3)
            }
        ) , 
        
        new TutorialInfo.Tutorial(3 , 1 , "Great! Tap the BOMB \nto clear the gems around!" , true , TouchType.INTERACTION , TutorialType.BLOCKTYPE , -5 , 
            new BlockInfo[]
            {
                new BlockInfo(2 , 3 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(4 , 0 , "Tap 9 gems to create CRYSTAL!" , true , TouchType.INTERACTION , TutorialType.POINT , -5 , 
            new Point[]
            {
                new Point(4 , 4) , 
                new Point(4 , 5) , 
                new Point(5 , 5) , 
                new Point(3 , 4) , 
                new Point(3 , 5) , 
                new Point(5 , 4) , 
                new Point(3 , 3) , 
                new Point(4 , 3) , 
                new Point(5 , 3)
            }
        ) , 

        new TutorialInfo.Tutorial(4 , 1 , "Amazing! Tap the CRYSTAL \nto collect the all gems of same color!" , true , TouchType.INTERACTION , TutorialType.BLOCKTYPE , -5 , 
            new BlockInfo[]
            {
                new BlockInfo(2 , 4 , 0 , 0)
            }
        ) , 
        
        new TutorialInfo.Tutorial(5 , 0 , "Tap connected special items, \nthen amazing things will happen!" , true , TouchType.INTERACTION , TutorialType.BLOCKTYPE , -5 , 
            new BlockInfo[]
            {
               new BlockInfo(2 , 4 , 0 , 0) ,
               new BlockInfo(2 , 2 , 0 , 0)
            }
        ) , 
        
        new TutorialInfo.Tutorial(6 , 0 , "Tap the gems next to\na MAGIC BALL to collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 0 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(9 , 0 , "Bring a CROWN to the bottom \nto collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , -5 , 
            new BlockInfo[]
            {
                new BlockInfo(3 , 0 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(10 , 0 , "Tap to select the HAMMER Booster!" , true , TouchType.INTERACTION , TutorialType.ITEM , 0 ,0) , 
        
        new TutorialInfo.Tutorial(10 , 0 , "Tap the gem to remove it!" , true , TouchType.INTERACTION , TutorialType.POINT , 5 , 
            new Point[]
            {
                new Point(4 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(13 , 0 , "MAGIC ARROW removes everything in a row! \nTap any row you want to clear!" , true , TouchType.INTERACTION , TutorialType.ITEM , 0 , 2) , 

        new TutorialInfo.Tutorial(15 , 0 , "Make a match on the BUBBLE to collect it!" , false , TouchType.BUTTON , TutorialType.LAYERTYPE , 7 , 
            new LayerInfo[]
            {
                new LayerInfo(1)
            }
        ) , 
        
        new TutorialInfo.Tutorial(18 , 0 , "MAGIC ARROW removes everything in a column!\nTap any column you want to clear!" , true , TouchType.INTERACTION , TutorialType.ITEM , 0 , 3) , 

        new TutorialInfo.Tutorial(20 , 0 , "PAINT BRUSH chages the color of a single gem!\nTap the gem you want to change." , true , TouchType.INTERACTION , TutorialType.ITEM , 0 , 1) , 
        
        new TutorialInfo.Tutorial(21 , 0 , "Tap gems next to a TILE to break it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7.5f , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 1 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(25 , 0 , "MAGIC COMPASS removes\nall gems of same color.\nTap the gem you want to collect." , true , TouchType.INTERACTION , TutorialType.ITEM , 0 , 4) , 

        new TutorialInfo.Tutorial(31 , 0 , "Tap gems next to a TEA POT\nto collect the Bunny!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 5 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 12 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(41 , 0 , "Make a color match next to a\nCUSHION to collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 19 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(51 , 0 , "Make 2 matches next to a GOLDEN BUD\nand get the GOLDEN ROSE!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , -5 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 8 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(61 , 0 , "Tap gems next to the ICE\nbefore it spreads!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 5 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 3 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(71 , 0 , "Make a color match next to a LUGGAGE\nto collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 11 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(81 , 0 , "To sculpt the OWL CANDLE,\nmatch it by BOMB or ROCKET!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 2 , 0 , 0) , 
                new BlockInfo(2 , 3 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(101 , 0 , "Tap gems next to the POTION BOX\nto collect all potions!" , false , TouchType.BUTTON , TutorialType.POINT , 7 , 
            new Point[]
            {
                new Point(3 , 1) , 
                new Point(3 , 2) , 
                new Point(4 , 1) , 
                new Point(4 , 2) , 
                new Point(0 , 3) , 
                new Point(1 , 3) , 
                new Point(0 , 4) , 
                new Point(1 , 4) , 
                new Point(6 , 3) , 
                new Point(7 , 3) , 
                new Point(6 , 4) , 
                new Point(7 , 4) , 
                new Point(3 , 5) , 
                new Point(4 , 5) , 
                new Point(3 , 6) , 
                new Point(4 , 6)
            }
        ) , 

        new TutorialInfo.Tutorial(121 , 0 , "Tap gems next to QUARTZ to colorize it, \nthen make a color match!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 13 , 0 , 0)
            }
        ) , 

        new TutorialInfo.Tutorial(141 , 0 , "Tap gems next to a CAGE \nto release what's inside!" , false, TouchType.BUTTON , TutorialType.LAYERTYPE , 7 , 
            new LayerInfo[]
            {
                new LayerInfo(7)
            }
        ) ,

        new TutorialInfo.Tutorial(161 , 0 , "Hit GIANT OWL CANDLE 3 times\n with Butterfly or Rocket to clear it." , false , TouchType.BUTTON , TutorialType.POINT , -5 , 
            new Point[]
            {
                new Point(1 , 1) ,
                new Point(2 , 1) ,
                new Point(1 , 2) ,
                new Point(2 , 2) ,
                new Point(5 , 1) ,
                new Point(6 , 1) ,
                new Point(5 , 2) ,
                new Point(6 , 2) ,
                new Point(3 , 4) ,
                new Point(4 , 4) ,
                new Point(3 , 5) ,
                new Point(4 , 5)
            }
        ) ,

        new TutorialInfo.Tutorial(181 , 0 , "Make 2 consecutive matches\nnext to a MANDRAKE to collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 20 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(201 , 0 , "Make a color match for each \nCOLORED POTION to collect it!" , false , TouchType.BUTTON , TutorialType.POINT , 7 , 
            new Point[]
            {
                new Point(1 , 1) ,
                new Point(2 , 1) ,
                new Point(1 , 2) ,
                new Point(2 , 2) ,
                new Point(5 , 1) ,
                new Point(6 , 1) ,
                new Point(5 , 2) ,
                new Point(6 , 2) ,
                new Point(3 , 4) ,
                new Point(4 , 4) ,
                new Point(3 , 5) ,
                new Point(4 , 5)
            }
        ) ,

        new TutorialInfo.Tutorial(251 , 0 , "To make gorgeous HAT,\nmatch 3 times next to it!" , false , TouchType.BUTTON , TutorialType.POINT , 7 , 
            new Point[]
            { 
                new Point(1 , 1) , 
                new Point(4 , 1) , 
                new Point(7 , 1) , 
                new Point(2 , 3) , 
                new Point(6 , 3) , 
                new Point(4 , 4) , 
                new Point(2 , 5) , 
                new Point(6 , 5) , 
                new Point(1 , 7) , 
                new Point(4 , 7) , 
                new Point(7 , 7) 
            }
        ) ,

        new TutorialInfo.Tutorial(321 , 0 , "CHAMELEON GEMS are changing their color\nat every turn." , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 7 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(361 , 0 , "Gems are untouchable\nwhen the TRAP is closed.\nCollect the Gems when it is opened." , false , TouchType.BUTTON , TutorialType.LAYERTYPE , 7 , 
            new LayerInfo[]
            {
                new LayerInfo(4) , 
                new LayerInfo(5)
            }
        ) ,

        new TutorialInfo.Tutorial(401 , 0 , "Catch the MOUSE before he disappers.\nYou can match only the mouse is in the MIRROR." , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 16 , 0 , 0) ,
                new BlockInfo(4 , 17 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(507 , 0 , "Tap cubes next to a BUBBLE POTION\nto create bubbles!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 37 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(509 , 0 , "Make 2 matches next to a\nJELLY JAR to collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 31 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(516 , 0 , "Hit GIANT OWL CANDLE 3 times with\nRocket or Butterfly to clear it!" , false , TouchType.BUTTON , TutorialType.POINT , 7 , 
            new Point[]
            {
                new Point(0 , 0) , 
                new Point(0 , 1) ,                
                new Point(0 , 2) , 
                new Point(0 , 3) , 
                new Point(1 , 0) , 
                new Point(1 , 1) , 
                new Point(1 , 2) , 
                new Point(1 , 3)
            }
        ) ,

        new TutorialInfo.Tutorial(542 , 0 , "METAL TILE can only be cleared by\nRocket or Butterfly!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 29 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(551 , 0 , "Tap cubes next to a BATH\nto create bubbles!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 38 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(601 , 0 , "Make 2 consecutive matches next to\na CRYSTAL BALL to collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 34 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(651 , 0 , "Make 4 matches next to\na HARP to collect it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 32 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(701 , 0 , "Tap cubes next to TREASURE CHEST\nto make the BUTTERFLY fly!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 36 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(751 , 0 , "Make 3 matches next to a LAMP\nand enjoy your power up!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 35 , 0 , 0)
            }
        ) ,

        new TutorialInfo.Tutorial(1101 , 0 , "Make a color matches next to a COLOR POT\n to break it!" , false , TouchType.BUTTON , TutorialType.BLOCKTYPE , 7 , 
            new BlockInfo[]
            {
                new BlockInfo(4 , 33 , 0 , 0)
            }
        ) ,
    };
}
