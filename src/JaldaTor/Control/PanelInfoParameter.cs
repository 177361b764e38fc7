/*
 * Serializable layout data: PanelElementRegion holds one rectangle as position plus width and
 * height, and PanelInfoParameter groups four such regions with the screen size and two
 * multipliers. Both types implement ICloneable. PanelInfoParameter.Clone copies each region
 * through PanelElementRegion.Clone, so the copy and the source never share a region object.
 */
using System;
using UnityEngine;

namespace JaldaTor.Control
{
	[Serializable]
	public class PanelElementRegion:ICloneable
	{
		/// <summary>
		/// Private fields still serialize because of SerializeField; the public properties below
		/// only read and write them.
		/// </summary>
		[SerializeField] private float _posX;
		[SerializeField] private float _posY;
		[SerializeField] private float _height;
		[SerializeField] private float _width;
		
		/// <summary>
		/// Starts with all four values at zero, the same state that Reset restores.
		/// </summary>
		public PanelElementRegion()
		{
			Setup(0,0,0,0);
		}
		
		public PanelElementRegion(float px,float py,float sizeX,float sizeY)
		{
			Setup(px,py,sizeX,sizeY);
		}
		
		public float PosX{
			get{
				return _posX;
			}
			
			set{
				_posX = value;
			}
		}
		
		public float PosY{
			get{
				return _posY;
			}
			
			set{
				_posY = value;
			}
		}
		
		public float Height{
			get{
				return _height;
			}
			
			set{
				_height = value;	
			}
		}
		
		public float Width{
			get{
				return _width;
			}
			
			set{
				_width = value;
			}
		}
		
		/// <summary>
		/// Argument order matters: sizeX goes to width and sizeY to height, so Setup(10, 20, 300,
		/// 40) gives Width 300 and Height 40.
		/// </summary>
		public void Setup(float px,float py,float sizeX,float sizeY)
		{
			_posX = px;
			_posY = py;
			_height = sizeY;
			_width = sizeX;
		}
		
		public void Reset()
		{
			Setup(0,0,0,0);
		}
		
		public object Clone()
		{
			// Width is passed before Height to match the constructor's sizeX, sizeY order;
			// swapping them would transpose the copied region.
			return new PanelElementRegion(PosX,PosY,Width,Height);
		}
		
		public override string ToString ()
		{
			return "PanelElementRegion: posX " + PosX + 
				" posY " + PosY +
					" Width " + Width + " Height " + Height;
		}
	}
	
	[Serializable]
	public class PanelInfoParameter:System.ICloneable
	{
		/// <summary>
		/// The constructor fills every region, and Clone depends on that because it calls Clone on
		/// each one without a null check.
		/// </summary>
		[SerializeField] public PanelElementRegion panelRegion;
		[SerializeField] public PanelElementRegion headerBarRegion;
		[SerializeField] public PanelElementRegion statusBarRegion;
		[SerializeField] public PanelElementRegion tabBarRegion;
		[SerializeField] public float AbsoluteHeightMult {get;set;}
		[SerializeField] public float ScreenConversionMult {get;set;}
		
		[SerializeField] private float screenWidth;
		[SerializeField] private float screenHeight;
		
		public PanelInfoParameter (){
			panelRegion = new PanelElementRegion();
			headerBarRegion = new PanelElementRegion();
			statusBarRegion = new PanelElementRegion();
			tabBarRegion = new PanelElementRegion();
		}
		
		public float ScreenHeight 
		{ 
			get{ 
				return screenHeight;
			} 
			set{
				screenHeight = value;
			}
		}
		
		public float ScreenWidth 
		{ 
			get{ 
				return screenWidth;
			}
			set{
				screenWidth = value;
			} 
		}
		
		public override string ToString ()
		{
			return "PannelInfoParameter: panelRegion " + panelRegion +
					" headerBarRegion " + headerBarRegion +
						" statusBarRegion "+statusBarRegion +
							" tabBarRegion " + tabBarRegion;
		}
		
		public object Clone ()
		{
			// The clone's four regions come from the cloned copies rather than the shared
			// instances, so editing one object's regions leaves the other unchanged.
			var clone = new PanelInfoParameter();
			clone.panelRegion = (PanelElementRegion) this.panelRegion.Clone();
			clone.headerBarRegion = (PanelElementRegion) this.headerBarRegion.Clone();
			clone.statusBarRegion = (PanelElementRegion) this.statusBarRegion.Clone();
			clone.tabBarRegion = (PanelElementRegion) this.tabBarRegion.Clone();
			clone.ScreenWidth = ScreenWidth;
			clone.ScreenHeight = ScreenHeight;
			clone.AbsoluteHeightMult = AbsoluteHeightMult;
			clone.ScreenConversionMult = ScreenConversionMult;
			return clone;
		}
	}
}
