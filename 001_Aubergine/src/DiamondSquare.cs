/*
 * Fills a square heightmap with the diamond-square algorithm. Start sizes the array from sizePower
 * before the base Start runs. Generate seeds the four corners, then alternates square and diamond
 * passes at halving step sizes, shrinking the random noise after each level. It finishes by
 * calling the base Generate.
 */
using UnityEngine;
using System;

public class DiamondSquare : HeightMapGenerator {
	public int sizePower;
	public int randomSeed;
	
	
	private float hVal;
	public float heightSeed = 0.5f;
	
	public float roughness = 0.8f;
	
	protected override void Start () {
		//recalculate the size from the power.
		hVal = Mathf.Pow(2,-roughness);
		// Subtraction binds before the shift, so this is 2^sizePower + 1; sizePower 3 gives a 9 by
		// 9 map with a centre cell at every level.
		width = height = (2<<sizePower-1) + 1;
		heightMap = new float[width,height];
		
		base.Start ();
	}
	
	void Update(){}
	
	override public void Generate(){
		int pow;
		float rand;
		int x;
		int y;
		bool evenRow;
		// A seed of 0 seeds from the clock's milliseconds; any other value repeats the same map.
		if(randomSeed == 0){
			System.DateTime now = System.DateTime.Now;
			UnityEngine.Random.seed = now.Millisecond;
		}else{
			//pull from a consistent seed.
			UnityEngine.Random.seed = randomSeed;
		}
		pow = width - 1; // this only works for a square array.
		
		heightMap[0,0] = heightMap[0,width-1] = heightMap[width-1,0] = heightMap[width-1,width-1] = heightSeed;
		
		rand = 1;
		// Each level halves the step; with width 9, pow runs 8, 4, 2 and the loop stops at 1.
		while(pow > 1){
			//square
			x = pow/2;
			y = pow/2;
			while(y < width){
				while(x < width){
					// Square step: each cell centre becomes the mean of its in-range corners plus
					// noise in ±rand/2.
					heightMap[x,y] = AverageSquare(x,y,pow/2) + UnityEngine.Random.Range(-rand/2,rand/2);
					x+= pow;
				}
				x = pow/2;
				y+= pow;
			}
			
			//diamond
			evenRow = true;
			x = pow/2;
			y = 0;
			while(y < width){
				while(x < width){
					heightMap[x,y] = AverageDiamond(x,y,pow/2) + UnityEngine.Random.Range(-rand/2,rand/2);
					x+= pow;
				}
				evenRow = !evenRow;
				// Diamond rows come every half step and alternate between starting at pow/2 and at
				// 0, so they reach the edge midpoints. Neighbours outside the grid are dropped, so
				// edge cells average three values.
				x = evenRow ? pow/2 : 0;
				y+= pow/2;
			}
			
			pow/=2;
			// Noise scales by 2^-roughness per level; roughness 0.8 multiplies it by about 0.57.
			rand*=hVal;
		}
		//rescan min/max and report the new map.
		base.Generate();
	}
	
	private float AverageSquare(int x,int y, int offset){
		int count = 0;
		float val = 0;
		if(x+offset < width && y+offset < width){
			count++;
			val += heightMap[x+offset,y+offset];
		}
		if(x+offset < width && y-offset >= 0){
			count++;
			val += heightMap[x+offset,y-offset];
		}
		if(x-offset >= 0 && y+offset < width){
			count++;
			val += heightMap[x-offset,y+offset];
		}
		if(x-offset >= 0 && y-offset >= 0){
			count++;
			val += heightMap[x-offset,y-offset];
		}
		// Divides by the number of corners found inside the grid, not by a fixed four.
		return val/count;
	}
	
	private float AverageDiamond(int x,int y, int offset){
		int count = 0;
		float val = 0;
		if(x+offset < width){
			count++;
			val += heightMap[x+offset,y];
		}
		if(y - offset >= 0){
			count++;
			val += heightMap[x,y-offset];
		}
		if(x - offset >= 0){
			count++;
			val += heightMap[x-offset,y];
		}
		if(y+offset < width){
			count++;
			val += heightMap[x,y+offset];
		}
		return val/count;
	}
}
