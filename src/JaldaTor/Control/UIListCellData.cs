using System;
using System.Linq;
using UnityEngine;

namespace JaldaTor.Control
{
    /// <summary>
    /// Abstract base class for list cell data.
    /// 
    /// Contains all Model data for a cell in the list. Only alive when the cell is in memory and
    /// required for updates (as defined in <see cref="UIListViewController.LoadOffset"/> and <see cref="UIListViewController.UnloadOffset"/>
    /// through the list mechanics.
    /// 
    /// Must not be accessed and/or changed directly, will cause corrupted data and cached data that is not in line
    /// with the actual model data.
    /// </summary>
    public abstract class UIListCellData : IDisposable
    {
        /// <summary>
        /// The controller that is connected to this. Ensured to be different from <c>null</c> if data is alive.
        /// Otherwise the data is links with render side of cell that is always connected when cell data is alive.
        /// </summary>
        /// <value>The controller.</value>
        public UIListCellViewController Controller { get; set; }

        protected Color _dummyTextureColor = Color.cyan;


        /// <summary>
        /// Creates a texture filled with the dummy texture color.
        /// </summary>
        /// <returns>The dummy texture.</returns>
        /// <param name="pixelsX">Pixels x.</param>
        /// <param name="pixelsY">Pixels y.</param>
        protected Texture2D CreateDummyTexture(int pixelsX, int pixelsY)
        {
            Texture2D texture = new Texture2D(pixelsX, pixelsY);
            Color[] pixels = new Color[pixelsX * pixelsY];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = _dummyTextureColor;
            }
            texture.SetPixels(pixels);
            texture.Apply();
            return texture;
        }

        public abstract void Dispose();
    }
}
