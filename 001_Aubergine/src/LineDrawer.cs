using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Has to be on a Camera for OnPostRender to run. It draws every registered line each frame.
/// </summary>
public class DrawLines : MonoBehaviour {
	
	void OnPostRender(){
		LineDrawer.Instance.Draw();
	}
}


/// <summary>
/// The LineDrawer Singleton is used to draw lines in the world space using
/// Unity's OpenGL functions wrapped by the Line class.
/// 
/// The DrawLines component calls Draw from OnPostRender every frame, and this will trigger the
/// registered delegate draw functions for any Line objects that currently exist.
/// To register a line for drawing, simply call the register function with a reference
/// to some instance/static class and the draw function. Instance of Line/
/// ShockwaveLine shoud proivde line objects with a draw()
/// 
/// LineDrawer.Instance.RegisterLineDrawer(object o, LineDrawer.LineFunc f)
/// o should be a reference to some object that exists, and
/// f should be a valid delegate function dealing with the object o that returns null.
/// </summary>
public class LineDrawer {
	/// <summary>
	/// Called with the object it was registered with.
	/// </summary>
	public delegate void LineFunc(object o);
	//list of all draw functions for each frame line list
	static List<LineObject> drawers;
	
	private LineDrawer(){
		// Runs once, from the static instance initializer, which fills the static list.
		drawers = new List<LineObject>();
	}
	
	/// <summary>
	/// Registers the line drawer.
	/// </summary>
	/// <param name='o'>
	/// Any Object.
	/// </param>
	/// <param name='f'>
	/// A Function or Delegate of type LineFunc that takes in an object, and returns a null.
	/// </param>
	public void RegisterLineDrawer(object o, LineFunc f){
		// Drawers can only be added. A register made from inside a draw callback changes the list
		// mid-foreach and throws InvalidOperationException.
		drawers.Add(new LineObject(o,f));
	}
	
	static readonly LineDrawer instance = new LineDrawer();
	//used for turning the system off
	public static bool enabled = true;
	
	/// <summary>
	/// Gets the instance of the Singleton.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static LineDrawer Instance{
		get{
			return instance;
		}
	}
	
	/// <summary>
	/// Draw this instance.
	/// </summary>
	public void Draw(){
		// When false, nothing is drawn and registrations are kept.
		if(!enabled)return;
		foreach(LineObject o in drawers){
			o.draw(o.obj);
		}
	}
	
	internal class LineObject{
		internal LineDrawer.LineFunc draw;
		internal object obj;
		
		internal LineObject(object o, LineFunc f){
			obj = o;
			draw = f;
		}
	}
}
