/*
 * Static helpers used across the games. They cover linear array searches, in-place random
 * shuffles, random vectors, 2D array copying, debug printing and a UI-to-world position
 * conversion. Each method stands alone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace EvraTro {
  public static class Utils {
    /**
     * Static class with general utilities for the games.
     */
    private static int loopCounter;
    private static int loopMax;
    private static float loopTime;
  
    //Check if array contains T
    public static bool Contains<T>(T[] arr, T item) {
      for(int i = 0; i < arr.Length; i++) {
        // Each element's own Equals is used, so a null element in a reference-type array throws
        // here.
        if (arr[i].Equals(item)){
          return true;
        }
      }
      return false;
    }

    //Returns index, -1 if it doesn't contain T
    public static int ContainsInt<T>(T[] arr, T item) {
      // The first match wins, so 7 in {3,7,7} gives 1.
      for(int i = 0; i < arr.Length; i++) {
        if (arr[i].Equals(item)){
          return i;
        }
      }
      return -1;
    }
  
    //Shuffle algorithm, random index array.
    public static void ShuffleArray<T>(T[] arr){
      // Fisher-Yates from the end: the integer Random.Range excludes its max, so j falls in 0..i
      // and an element may stay put.
      for (int i = arr.Length - 1; i > 0; i--) {
        int j = Random.Range(0, (i + 1));
        T elem = arr[i];
        arr[i] = arr[j];
        arr[j] = elem;
      }
    }

    public static int[] ShuffledIndexArray(int i) {
      // Fills 0..i-1 and then shuffles, so 4 gives some order of 0,1,2,3 and 0 gives an empty
      // array.
      int[] arr = new int[i];
      for (int j = 0; j < i; j++) {
        arr[j] = j;
      }
      ShuffleArray<int>(arr);
      return arr;
    }

    public static Vector3 RandomVector3(float range){
      // The float Random.Range includes both ends, so each component lies in 0..range.
      return new Vector3(Random.Range(0f,range), Random.Range(0f,range), Random.Range(0f,range));
    }

    public static Vector2 RandomVector2(float range){
      return new Vector2(Random.Range(0f,range), Random.Range(0f,range));
    }

    public static int[,] CopyArray2D(int[,] m){
      int[,] copied = new int[m.GetLength(0),m.GetLength(1)];
      for (int i = 0; i < m.GetLength(0); i++){
        for (int j = 0; j < m.GetLength(1); j++){
          copied[i,j] = m[i,j];
        }
      }
      return copied;
    }

    public static void printList<T>(List<T> l){
      string print = string.Empty;
      for (int i = 0; i < l.Count; i++) {
        print = print + " " + l[i];
      }
      Debug.Log(print);
    }

    public static void printArray<T>(T[] l) {
      string print = string.Empty;
      for (int i = 0; i < l.Length; i++) {
        print = print + " " + l[i];
      }
      Debug.Log(print);
    }

    //Returns valid pos for UI element where there should be a world object
    public static Vector3 UI2world(RectTransform rt) {
      // TransformPoint gives the rect centre in world space, and that point is then read as a
      // screen point; the result only matches when UI world units are screen pixels, as in a
      // screen-space overlay canvas.
      return Camera.main.ScreenToWorldPoint(rt.TransformPoint(rt.rect.center));
    }
  }
}
