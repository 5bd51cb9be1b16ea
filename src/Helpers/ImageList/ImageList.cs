using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Infusion.SyneLin.Helpers.ImageList
{
    #region Attributes

    #region SysImageListSize
    /// <summary>
    /// Provides enumerated values for system image list icon sizes.
    /// </summary>
    public enum SysImageListSize
    {
        /// <summary>
        /// Numbers follow the Windows SHIL_ image list sizes; 3 is skipped, so jumbo is 4.
        /// </summary>
        largeIcons  = 0x0,
        smallIcons  = 0x1,
        extraLargeIcons = 0x2,
        jumbo = 0x4,
    }
    #endregion


    #region ImageListDrawItemConstants

    /// <summary>
    /// Specifies the method of drawing an icon.
    /// </summary>
    [Flags]
    public enum ImageListDrawItemConstants
    {
        /// <summary>
        /// Draw the icon using the background color.
        /// </summary>
        ILD_NORMAL = 0x0,

        /// <summary>
        /// Draw the icon as transparent.
        /// </summary>
        ILD_TRANSPARENT = 0x00000001,

        /// <summary>
        /// Blends the image 25 percent with the system highlight colour.
        /// </summary>
        ILD_BLEND25 = 0x00000002,

        /// <summary>
        /// Draw the icon as selected.
        /// </summary>
        ILD_SELECTED = 0x00000004,

        /// <summary>
        /// Value needed to draw in Whidbey and later. (BCL SOURCE POINTER: 500, 508)
        /// </summary>
        ILD_MASK = 0x00000010, 
        
        /// <summary>
        /// Value needed to draw in Whidbey and later.
        /// </summary>
        ILD_IMAGE = 0x00000020, 
        
        /// <summary>
        /// Value needed to draw in Whidbey and later.
        /// </summary>
        ILD_ROP = 0x00000040, 

        /// <summary>
        /// Preserve the alpha channel in dest.
        /// </summary>
        ILD_PRESERVEALPHA = 0x00001000,                         
        /// <summary>
        /// Flags combine by OR, for example ILD_TRANSPARENT | ILD_SCALE gives 0x2001.
        /// </summary>
        ILD_SCALE = 0x00002000,
        ILD_DPISCALE = 0x00004000
    }
    #endregion
    
    #region ImageListDrawStateConstants
    /// <summary>
    /// Specifies how the image list items state is set when drawn.
    /// </summary>
    [Flags]
    public enum ImageListDrawStateConstants
    {
        /// <summary>
        /// ILS_NORMAL is zero, so OR-ing it into other states changes nothing.
        /// </summary>
        ILS_NORMAL = (0x00000000),
        ILS_GLOW = (0x00000001),
        ILS_SHADOW = (0x00000002),
        ILS_SATURATE = (0x00000004),
        ILS_ALPHA = (0x00000008)
    }
    #endregion

    #region ShellIconStateConstants
    /// <summary>
    /// Sets values for icon overlay states.
    /// </summary>
    [Flags]
    public enum ShellIconStateConstants
    {
        /// <summary>
        /// Flags combine by OR, for example Selected | LinkOverlay gives 0x00018000.
        /// </summary>
        ShellIconStateNormal = 0,
        ShellIconStateLinkOverlay = 0x00008000,
        ShellIconStateSelected = 0x00010000,
        ShellIconStateOpen = 0x00000002,
        /// <summary>
        /// Decimal 32 is 0x20, a bit not used by the other values.
        /// </summary>
        ShellIconAddOverlays = 32
    }
    #endregion

    #endregion //Attributes

}
