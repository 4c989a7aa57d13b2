/*
 * A rotation puzzle: a picture is cut into a grid of tiles, each a clone of the hidden model with
 * its own material showing one part of the texture, and several tiles are turned by quarter turns.
 * Division passes clicks to rotateSingle, which keeps a count of wrongly turned tiles and animates
 * the tile. The turn that brings that count to zero scores and, after a pause, buildPieces makes
 * the next picture. Pictures follow a shuffled order that is reshuffled once all have been used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using EvraTro;

namespace MatchRotation
{
    public class Controller : Game
    {
        public GameObject model;
        public Sprite[] textures;
        public int cols;

        private Vector3 modelPos;
        private Vector3 modelScale;
        private int rows;

        private Material mat;
        private GameObject[] divisions;
        /// <summary>
        /// Quarter turns each tile is away from upright: 0 is correct, 1 to 3 are wrong.
        /// </summary>
        private int[] answers;
        private int[] indexs;
        private int index;
        /// <summary>
        /// Number of tiles with a nonzero entry in answers.
        /// </summary>
        private int wrong;

        public int pointsPuzzle = 30;
        public float rotationTime = 0.1f;
        public float levelCompletedTime;

        protected override void initialization()
        {
            mat = model.GetComponent<Renderer>().material;

            modelPos = model.transform.position;
            modelScale = model.transform.localScale;
            model.SetActive(false);
            
            index = 0;
            indexs = Utils.ShuffledIndexArray(textures.Length);

            divisions = new GameObject[0];
            buildPieces();
        }

        void buildPieces()
        {
            if(index == textures.Length)
            {
                index = 0;
                indexs = Utils.ShuffledIndexArray(textures.Length);
            }

            for (int i = 0; i < divisions.Length; i++)
            {
                // Each tile has its own material copy, which is destroyed along with the tile.
                Destroy(divisions[i].GetComponent<Renderer>().material);
                Destroy(divisions[i]);
            }

            mat.mainTexture = textures[indexs[index]].texture;
            index++;

            // Rows are derived from the model's aspect ratio; e.g. cols 4 on a model scaled 8 by 6
            // gives rows (int)(4 * 6 / 8) = 3 and tiles of 2 by 2.
            rows = (int)(cols * modelScale.y / modelScale.x);
            Vector3 tilesScale = new Vector3(modelScale.x / cols, modelScale.y / rows, 0);
            divisions = new GameObject[cols * rows];

            float xOff = modelScale.x / cols;
            float yOff = modelScale.y / rows;
            // Offset of the top-left tile's centre from the model's position; the example above
            // gives (-3, 2).
            Vector3 TLPos = new Vector3((1 - cols) * xOff / 2, (rows - 1) * yOff / 2);

            Vector2 uvOff = new Vector2(1f / cols, 1f / rows);
            int count = 0;
            for(int i = 0; i < rows; i++)
            {
                for(int j = 0; j < cols; j++)
                {
                    divisions[count] = Instantiate(model);
                    divisions[count].SetActive(true);
                    divisions[count].transform.localScale = tilesScale;
                    divisions[count].transform.position = new Vector3(j * xOff, -i * yOff) + TLPos + modelPos;
                    divisions[count].GetComponent<Renderer>().material = Instantiate(mat);

                    // Texture rows are counted from the bottom, so screen row i, counted from the
                    // top, uses UV row rows - (i + 1).
                    Vector2 temp = new Vector2(uvOff.x * j, uvOff.y * (rows - (i + 1)));
                    divisions[count].GetComponent<Renderer>().material.mainTextureScale = uvOff;
                    divisions[count].GetComponent<Renderer>().material.mainTextureOffset = temp;

                    // Tiles are numbered row by row as i * cols + j, the same index used by
                    // answers and divisions.
                    divisions[count].GetComponent<Division>().setRefs(this, count);
                    count++;
                }
            }

            rotatePieces();
        }

        void rotatePieces()
        {
            answers = new int[divisions.Length];

            wrong = 0;
            // Only tiles still upright are rerolled, each with a one in four chance of staying
            // upright, until at least three are wrong; the picture therefore needs at least three
            // tiles.
            do
            {
                for(int i = 0; i < divisions.Length; i++)
                {
                    if (answers[i] == 0)
                    {
                        answers[i] = Random.Range(0, 4);
                        if (answers[i] != 0)
                        {
                            wrong++;
                            divisions[i].transform.rotation = Quaternion.Euler(0, 0, answers[i] * 90);
                        }
                    }
                }
            } while (wrong < 3); //If it's too easy redo!
            
        }

        public void rotateSingle(int index)
        {
            // Clicks are ignored once the picture is solved (wrong is 0) until the next picture is
            // built.
            if (wrong == 0 || gameFinished)
                return;

            // Adds one quarter turn: 3 becomes 0 and fixes the tile, 0 becomes 1 and breaks it.
            if (answers[index] == 3)
            {
                wrong--;

            }
            else if (answers[index] == 0)
            {
                wrong++;
            }
                
            answers[index]++;
            answers[index] %= 4;


            StartCoroutine(rotateSingleAnimation(index));
        }
        
        IEnumerator rotateSingleAnimation(int index)
        {
            Transform single = divisions[index].transform;
            bool solved = wrong == 0;

            // Lerps from the tile's current rotation, so a click during an unfinished turn
            // continues from where the tile is.
            Quaternion rot1 = single.rotation;
            Quaternion rot2 = Quaternion.Euler(0, 0, answers[index] * 90);

            float time = 0;
            while(time < rotationTime)
            {
                yield return null;
                time += Time.deltaTime;

                single.rotation = Quaternion.Lerp(rot1, rot2, time / rotationTime);   
            }
            single.rotation = rot2;

            // Only the turn that solved the picture scores, after its animation finishes, so the
            // last turn is seen before the new picture is built.
            if(solved)
            {
                Store.instance.wallet.ScorePoints(pointsPuzzle, 0f);

                ManagerSound.PlayEffect(levelUpSound);
                addScore(pointsPuzzle);

				yield return new WaitForSeconds(levelCompletedTime);

                buildPieces();
            }
        }
    }
}
