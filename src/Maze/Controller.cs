/*
 * Builds a maze on a six-neighbour grid in which odd columns sit half a cell lower. Three routes
 * each run from a left-edge row to a right-edge row, and the player must pick the shortest.
 * GenerarCaminos finds the routes with breadth-first search, lengthens them by blocking cells in
 * MutarCaminos, adds edge cells, instantiates oriented segment prefabs and marks the shortest
 * route as the answer. Contestar scores a click and colours the routes, then Particulas moves the
 * tokens along them and calls Siguiente. Siguiente destroys the segments and generates a new
 * board. While a run is in progress, rutina is non-null and further clicks are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvraTro;
using UnityEngine.Analytics;

//
// Controlador principal del juego
//

namespace Maze {

    public class Controller : Game {

        //
        // Configuracion del Tablero
        //
        [Header("Tablero")]
        [Tooltip("X es ancho, Y es alto y Z numero entradas (<4)")]
        public Transform centro;
        /// <summary>
        /// Parent transform for all segment instances, created once in initialization.
        /// </summary>
        private Transform parentSegmentos;
        [Range(6,20)]
        public int tableroAncho;
        [Range(3,20)]
        public int tableroAlto;
        [Header("Chapas modelos")]
        [Tooltip("Chapas[0] => Peter")]
        public GameObject[] chapas;
        [Header("Modelos camino")]
        public GameObject casilla;
        public GameObject caminoGiro1;
        public GameObject caminoGiro2;
        public GameObject caminoRecto;
        public GameObject caminoFin;
        public GameObject caminoParticula;
        public float particulaTiempo;

        // Calculados
        private float casillaAncho;
        private float casillaAlto;
        /// <summary>
        /// Parallel lists with one entry per route, in route index order. Index 0 is the right-edge
        /// end of the route and the last index is the left-edge end.
        /// </summary>
        private List<List<GameObject>> caminosPintados;
        private List<List<Casilla>> caminosCasillas;

        // Temporales
        private IEnumerator rutina;

        //
        // Configuracion Puntuacion
        //
        [Header("Puntuacion")]
        public int respuestaCorrecta = 40;
        public int respuestaIncorrecta = 20;
        [Range(1,2)]
        public float diferenciaCaminos = 1.3f;
        /// <summary>
        /// These offsets, with one entry per route, shift each route's segments so that overlapping
        /// routes stay visible side by side; both arrays need three entries.
        /// </summary>
        public float[] offsetXCaminos = {0, 0.25f, 0.5f };
        public float[] offsetYCaminos = {0, 0.1f, 0.2f };
        public float waitRespuesta = 0.5f;
         
        // Configuracions Particulas LERP
        [Header("Particulas")]
        public Color goodColor = Color.green;
        public Color wrongColor = Color.red; 
        private GameObject[] particulas = new GameObject[3];
        private ParticleSystem[] particulasSystem = new ParticleSystem[3];

        // Constantes
        private float offsetNones = 0.5f;
        /// <summary>
        /// Column spacing as a fraction of cell width, which lets neighbouring columns of the
        /// staggered grid interlock.
        /// </summary>
        private float offsetHorizontal = 0.75f;
        /// <summary>
        /// Rows are {dx, dy}: column 0 is added to x and column 1 to y. Together with the two
        /// diagonal pairs below, each cell has six neighbours.
        /// </summary>
        private int[,] adyNormal = { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };
        /// <summary>
        /// Odd columns are shifted down, so their diagonal neighbours lie one row below (dy = +1).
        /// Even columns reach one row above (dy = -1).
        /// </summary>
        private int[,] adyImpares = { {-1, 1 }, {1, 1 } };
        private int[,] adyPares = { { -1, -1 }, { 1, -1 } };
        /// <summary>
        /// Index of the shortest route; it stays -1 until CalcularRespuesta runs.
        /// </summary>
        private int answer = -1;

        //
        // Inicializaciones necesarias en un nivel
        //
        protected override void initialization() {
            parentSegmentos = new GameObject("Parent Segments").transform;
            SpriteRenderer renderer = casilla.GetComponent<SpriteRenderer>();

            // Setup particulas
            for(int i = 0; i < 3; i++ ) {
                // Three particle objects are created stopped, one per route, and are reused on
                // every board.
                particulas[i] = Instantiate(caminoParticula);
                particulasSystem[i] = particulas[i].GetComponent<ParticleSystem>();
                particulasSystem[i].Stop();
            }

            // Calcula el tamaño de la casilla que necesitamos
            casillaAlto = renderer.bounds.size.y;
            casillaAncho = renderer.bounds.size.x;
                 
            // Inicializamos estructuras
            Casilla.contr = this;
            rutina = null;
            this.GenerarCaminos();

        }

        // Cbia el color del camino al clickear sobre una casilla
        public void Contestar(bool r, int id) {
            
            // Si hemos finalizado
            if (gameFinished)
                return;
            
            // Hay una rutina ejecutandose
            if(rutina != null)
                return;

            if (r){
                addScore(respuestaCorrecta);
                Store.instance.wallet.ScorePoints(respuestaCorrecta, 0);
                ManagerSound.PlayEffect(levelUpSound);
                StartCoroutine(PintarCaminos(goodColor, id));
            }
            else{
                // A route as long as the answer is also accepted as correct, and both routes are
                // painted with the good colour.
                if(caminosCasillas[id].Count == caminosCasillas[answer].Count){
                    addScore(respuestaCorrecta);
                    Store.instance.wallet.ScorePoints(respuestaCorrecta, 0);
                    ManagerSound.PlayEffect(levelUpSound);
                    StartCoroutine(PintarCaminos(goodColor, id));
                    StartCoroutine(PintarCaminos(goodColor, answer));
                }
                else{
                    addScore(-respuestaIncorrecta);
                    ManagerSound.PlayEffect(wrongSound);
                    StartCoroutine(PintarCaminos(goodColor, answer));
                    StartCoroutine(PintarCaminos(wrongColor, id));
                }
            }

            // rutina is assigned before the coroutine starts, so clicks arriving during the
            // animation are rejected until Siguiente clears it.
            StartCoroutine(rutina = Particulas());
        }

         //
        // Animacion de particulas
        //
        IEnumerator Particulas(){

            // The step count comes from the answer route, the shortest one. Longer routes move one
            // segment per step for the same number of steps, so only routes of the answer's length
            // bring their token to index 0.
            int iteraciones = caminosPintados[answer].Count;
            // Step time is the total time split evenly across segments: particulaTiempo 3 with 12
            // segments gives 0.25 s per step.
            float tiempo = particulaTiempo / iteraciones;

            // Inicio
            for(int i = 0; i < 3; i++){
                // Each token starts at the last segment, the left edge, where CrearCaminos placed
                // it.
                Vector3 posicion = caminosPintados[i][caminosPintados[i].Count-1].transform.position;                
                particulas[i].transform.position = posicion;
                chapas[i].transform.position = posicion;
                particulasSystem[i].Play();
            }

            // Bucle
            for (int i = 0; i < iteraciones; i++){
            
                float t = 0;
                Vector3[] Pos1 = new Vector3[3];
                for(int f = 0; f < 3; f++)
                    Pos1[f] = particulas[f].transform.position;

                Vector3[] Pos2 = new Vector3[3];
                for(int f = 0; f < 3; f++)
                    Pos2[f] = caminosPintados[f][Mathf.Max(0,caminosPintados[f].Count - 1 - i)].transform.position;

                while(t < tiempo){

                    for(int f = 0; f < 3; f++){
                        Vector3 nuevaPos = Vector3.Lerp(Pos1[f], Pos2[f], t / tiempo);
                        particulas[f].transform.position = nuevaPos;
                        chapas[f].transform.position = nuevaPos;
                    }

                    t += Time.deltaTime;
                    yield return null;
                }

                // The loop ends with t / tiempo just under 1, so positions are snapped to the
                // targets before the next step starts from them.
                for(int f = 0; f < 3; f++){
                    particulas[f].transform.position = Pos2[f];
                    chapas[f].transform.position = Pos2[f];
                }

            }

            // Finalizado
            for(int i = 0; i < 3; i++){
                particulasSystem[i].Stop();
            }

            yield return new WaitForSeconds(waitRespuesta);
            Siguiente();            
        }

        //
        // Animacion del camino 
        //
        IEnumerator PintarCaminos(Color c, int id){

            // Half of particulaTiempo is spent fading in and half fading back, so the colour
            // returns to white at about the time the tokens finish.
            float t = particulaTiempo * 0.5f;
            float time = 0;

            List<Casilla> camino = caminosCasillas[id];

            while(time < t){
                // Yielding before the first colour change means the first tint is applied one
                // frame after the coroutine starts.
                yield return null;
                time += Time.deltaTime;

                Color fc = Color.Lerp(Color.white, c, time / t);
                for(int i = 0; i < camino.Count; i++)
                    camino[i].sombra.color = fc;
            }

            time = 0;

            while(time < t){
                yield return null;
                time += Time.deltaTime;

                Color fc = Color.Lerp(c, Color.white, time / t);
                for(int i = 0; i < camino.Count; i++)
                    camino[i].sombra.color = fc;
            }

        }

        //
        // Generamos un nuevo tablero y camino
        //
        private void Siguiente() {
            // Aumentamos el nivel y generamos caminos
            currentLevel++;
            AnalyticsEvent.LevelUp(Menu.Controller.lastGame);

            // Every segment object is destroyed before the list is cleared; caminosCasillas is
            // replaced when CrearCaminos runs again.
            int size = caminosPintados.Count;
            for(int i = 0; i < size; i++){
                for(int j = 0, s = caminosPintados[i].Count; j < s; j++){
                    Destroy(caminosPintados[i][j]);
                }
                caminosPintados[i] = null;
            }
            for(int i = 0; i < size; i++)
                caminosPintados.RemoveAt(0);
            caminosPintados = null;
            rutina = null;

            // Generamos caminos
            this.GenerarCaminos();
        }

        //
        // Generacion Caminos
        //

        // Segmento de inicio en el camino
        private GameObject CrearCaminoInicio(Posicion p1, Posicion p2) {

            // Mismo X -> Vertical
            if (p1.x == p2.x){
		        if (p2.y > p1.y)    // De arriba a abajo
			        return CrearCaminoSegmento(p1, "Fin", 0);
		        else			    // De abajo a arriba
			        return CrearCaminoSegmento(p1, "Fin", 3);
	        }
	        else if (p1.x % 2 == 0){   // Casillas Pares
		        if (p1.y == p2.y){  // Mismo Y -> Horizontal
			        if (p1.x > p2.x) // De derecha a izquierda
				        return CrearCaminoSegmento(p1, "Fin", 5);
			        else		    // De izquierda a derecha
				        return CrearCaminoSegmento(p1, "Fin", 1);
		        }
		        else if (p1.y > p2.y) {  // S -> ZD || S -> ZI
			        if (p1.x > p2.x) // S -> ZD
				        return CrearCaminoSegmento(p1, "Fin", 4);
			        else		    // S -> ZI
				        return CrearCaminoSegmento(p1, "Fin", 2);
		        }
	        }
	        else {			// Casillas Impares		
		        if (p1.y < p2.y){		// X -> ZU || X -> ZUI
			        if (p1.x > p2.x) // X -> ZUD
				        return CrearCaminoSegmento(p1, "Fin", 5);
			        else			// X -> ZUI
				        return CrearCaminoSegmento(p1, "Fin", 1);
		        }
		        else if (p1.y == p2.y){  // Mismo Y -> Horizontal
			        if (p1.x > p2.x) // De derecha a izquierda
				        return CrearCaminoSegmento(p1, "Fin", 4);
			        else		    // De izquierda a derecha
				        return CrearCaminoSegmento(p1, "Fin", 2);
		        }
	        }

            // Reached only when p1 and p2 are not in one of the neighbour relations handled above.
            return null; // Fallo
        }

        // Segmento de centro en el camino
        private GameObject CrearCaminoCentro(Posicion p1, Posicion p2, Posicion p3) {
            // Segmentos rotación 2
            if (Mathf.Abs(p3.y - p1.y) == 2){
                if (p3.x == p1.x){     // Mismo X -> Horizontal
                    return CrearCaminoSegmento(p2, "Recta", 0);
                }
                else if (p1.x % 2 == 0){   // Casillas Pares
                    if (p3.x > p1.x){ // P1 -> P3 Abajo a Abajo en Diagonal Derecha
                        if (p1.x != p2.x)	// De abajo a arriba
					        return CrearCaminoSegmento(p2, "Giro2", 3);			        
				        else			// De arriba a abajo
					        return CrearCaminoSegmento(p2, "Giro2", 0);
                    }
			        else if (p3.x < p1.x){ // P1 -> P3 Abajo a Abajo en Diagonal Izquierda
                        if (p1.x != p2.x)	// De abajo a arriba
					        return CrearCaminoSegmento(p2, "Giro2", 1);	        
				        else			// De arriba a abajo
					        return CrearCaminoSegmento(p2, "Giro2", 4);
                    }
                }
                else {			// Casillas Impares
                    if (p3.x > p1.x){ // X -> ZUD
                        if (p1.x != p2.x)	// De abajo a arriba
					        return CrearCaminoSegmento(p2, "Giro2", 4);					        
				        else			// De arriba a abajo
					        return CrearCaminoSegmento(p2, "Giro2", 1);
                    }
			        else if (p3.x < p1.x){ // X -> ZUI
                        if (p1.x != p2.x)	// De abajo a arriba
					        return CrearCaminoSegmento(p2, "Giro2", 0);	        
				        else			// De arriba a abajo
					        return CrearCaminoSegmento(p2, "Giro2", 3);
                    }
                }
			}
	        else if (Mathf.Abs(p3.x - p1.x) == 2){				
                if (p3.y == p1.y){ // Mismo Y -> Horizontal
                    if (p1.x % 2 == 0){   // Casillas Pares
                        if (p1.y > p2.y) // De derecha a izquierda
					        return CrearCaminoSegmento(p2, "Giro2", -1);
                        else		    // De izquierda a derecha
					        return CrearCaminoSegmento(p2, "Giro2", 2);
                    }
                    else
                    {			// Casillas Impares	
                        if (p1.y == p2.y) // De derecha a izquierda
					        return CrearCaminoSegmento(p2, "Giro2", -1);
                        else		    // De izquierda a derecha
					        return CrearCaminoSegmento(p2, "Giro2", 2);
                    }
                }
                else if (p3.y > p1.y){
                    if (p3.x > p1.x)
                        return CrearCaminoSegmento(p2, "Recta", 1);
                    else
				        return CrearCaminoSegmento(p2, "Recta", -1);
                }
		        else{     
			        if (p3.x > p1.x)
				        return CrearCaminoSegmento(p2, "Recta", -1);
			        else
				        return CrearCaminoSegmento(p2, "Recta", 1);
		        }			        	        
	        }
            // Segmentos rotación 1
	        else{			
		        if (p3.x == p1.x){     // Mismo X -> Horizontal
			        if (p2.x > p1.x)   // De derecha a izquierda
				        return CrearCaminoSegmento(p2, "Giro1", 4);
			        else		       // De izquierda a derecha
				        return CrearCaminoSegmento(p2, "Giro1", 1);                    
		        }
		        else if (p1.x % 2 == 0){   // Casillas Pares
			        if (p3.y > p1.y){
				        if (p3.x > p1.x){
					        if (p2.y == p1.y)
						        return CrearCaminoSegmento(p2, "Giro2", 4);					        
                            else
						        return CrearCaminoSegmento(p2, "Giro2", 1);		
				        }
				        else if (p3.x < p1.x){
					        if (p2.y == p1.y)
						        return CrearCaminoSegmento(p2, "Giro2", 0);					        
                            else
						        return CrearCaminoSegmento(p2, "Giro2", 3);		
				        }
			        }
			        else if (p3.y < p1.y){
				        if (p3.x > p1.x){
					        if (p2.y == p1.y)
						        return CrearCaminoSegmento(p2, "Giro1", 3);					
				            else
						        return CrearCaminoSegmento(p2, "Giro1", 0);		
				        }
				        else if (p3.x < p1.x){
					        if (p2.y == p1.y)
						        return CrearCaminoSegmento(p2, "Giro1", 2);					        
                            else
						        return CrearCaminoSegmento(p2, "Giro1", -1);		
				        }
			        }
		        }
		        else if (p1.x % 2 == 1) {			// Casillas Impares
			        if (p3.y > p1.y){
				        if (p3.x > p1.x){
					        if (p2.y == p1.y) // Izquiera
						        return CrearCaminoSegmento(p2, "Giro1", -1);					        
                            else // Abajo
						        return CrearCaminoSegmento(p2, "Giro1", 2);		
				        }
				        else if (p3.x < p1.x){
					        if (p2.y == p1.y)	// Derecha
						        return CrearCaminoSegmento(p2, "Giro1", 0);					        
                            else // Abajo
						        return CrearCaminoSegmento(p2, "Giro1", 3);		
				        }
			        }
			        else if (p3.y < p1.y){
				        if (p3.x > p1.x){
					        if (p2.y != p1.y)
						        return CrearCaminoSegmento(p2, "Giro2", 0);					        
                            else
						        return CrearCaminoSegmento(p2, "Giro2", 3);		
				        }
				        else if (p3.x < p1.x){
					        if (p2.y != p1.y)
						        return CrearCaminoSegmento(p2, "Giro2", -2);					        
                            else
						        return CrearCaminoSegmento(p2, "Giro2", 1);		
				        }
			        }
		        }		
	        }

            return null; // Fallo
        }

        // Instancia el modelo de segmento de camino
        private GameObject CrearCaminoSegmento(Posicion p, string tipo, int rotacion) {

            GameObject modelo = casilla;
            switch (tipo){
                case "Fin":
                    modelo = caminoFin;
                    break;
                case "Giro1":
                    modelo = caminoGiro1;
                    break;
                case "Giro2":
                    modelo = caminoGiro2;
                    break;
                case "Recta":
                    modelo = caminoRecto;
                    break;
            }

            GameObject go = Instantiate(modelo, parentSegmentos);
            // World position is centro plus x columns of 0.75 cell width across and y rows down.
            // For example, x = 2, y = 1 gives (1.5·w, -h).
            go.transform.position = centro.transform.position + new Vector3(p.x * casillaAncho * offsetHorizontal, -p.y * casillaAlto, 0);
            // Odd columns drop by half a cell, so x = 3, y = 2 lands at (2.25·w, -2.5·h).
            if (p.x % 2 == 1)
		        go.transform.position += Vector3.down * offsetNones * casillaAlto;
            go.transform.Rotate(new Vector3(0, 0, rotacion * 60));

            return go;
        }

        /// <summary>
        /// Walks the parent links from the end cell back to the start, whose parent is the (-1, -1)
        /// sentinel. The list therefore begins at the end cell and finishes at the start. It
        /// returns null after 500 links.
        /// </summary>
        private List<Posicion> Backpath(int y, int x, int endY, int endX, Posicion[,] padres) {
            List<Posicion> c = new List<Posicion>();
            c.Add(new Posicion(endY, endX));
            Posicion p = padres[endY, endX];

            int it = 0;

            while (p.y != -1){
                it++;
                if(it == 500)
                    return null;          

                c.Add(p);
                p = padres[p.y, p.x];
            }

            return c;
        }

        /// <summary>
        /// Breadth-first search over cells where matriz is 0; cells marked -1 are blocked. It
        /// returns the route from end back to start, or null if the end is unreachable or 500 cells
        /// have been dequeued.
        /// </summary>
        private List<Posicion> BFS(int Y, int X, int endY, int endX, int[,] matriz) {

            List<Posicion> cola = new List<Posicion>();
            Posicion[,] padres = new Posicion[matriz.GetLength(0), matriz.GetLength(1)];
            // Works on a copy, so the caller's matrix is not marked. Visited cells hold their
            // distance from the start plus one, and any non-zero value counts as visited.
            int[,] visitados = Utils.CopyArray2D(matriz);
            cola.Add(new Posicion(Y, X));
            visitados[Y, X] = 1;
            padres[Y, X] = new Posicion(-1, -1);
            bool end = false;

            
            int it = 0;
            while (cola.Count != 0 && !end) {
                it++;
                if(it == 500)
                    return null;
                
                Posicion p = cola[0];
		        // Taking from the front of the list gives first-in-first-out order, which makes
		        // the first route found a shortest one.
		        cola.RemoveAt(0);

                // Posiciones adyacentes normal
                for (int j = 0; j < adyNormal.GetLength(0) && !end; j++) {
                    int px = p.x + adyNormal[j, 0];
			        int py = p.y + adyNormal[j, 1];
			        if (Dentro(py, px) && visitados[py, px] == 0) {
				        visitados[py, px] = visitados[p.y, p.x] + 1;
				        padres[py, px] = new Posicion(p.y, p.x);
				        cola.Add(new Posicion(py, px));
                        // The search stops as soon as the end cell is discovered, rather than when
                        // it is dequeued. The remaining neighbour loops check end and skip.
                        end = px == endX && py == endY;
			        }
                }
                // Posiciones adyacentes (casillas Impares o Pares respectivamente)
                int[ , ] adyacentes = p.x % 2 == 1 ? adyImpares : adyPares;
                for(int j = 0; j < adyacentes.GetLength(0) && !end; j++){
                    int px = p.x + adyacentes[j, 0];
			        int py = p.y + adyacentes[j, 1];
			        if (Dentro(py, px) && visitados[py, px] == 0) {
				        visitados[py, px] = visitados[p.y, p.x] + 1;
				        padres[py, px] = new Posicion(p.y, p.x);
				        cola.Add(new Posicion(py, px));
				        end = px == endX && py == endY;
			        }
                }

            }

            // NO hay solución
            if (!end)
                return null;

            // Backtracking camino
            return Backpath(Y, X, endY, endX, padres);
        }

        private List<Posicion> BFS(Posicion start, Posicion end, int[,] matriz) {
            return BFS(start.y, start.x, end.y, end.x, matriz);
        }

        /// <summary>
        /// Builds the segment objects for the three routes in index order: an end cap, one piece
        /// for each middle cell, then the other end cap. Every route needs at least two cells.
        /// </summary>
        private void CrearCaminos(List<List<Posicion>> caminos) {

            caminosPintados = new List<List<GameObject>>();
            caminosCasillas = new List<List<Casilla>>();

            for (int i = 0; i < 3; i++) {

                GameObject go;
                Casilla cas;
                Color pintar = Color.white;
                List<Posicion> camino = caminos[i];
                caminosPintados.Add(new List<GameObject>());
                caminosCasillas.Add(new List<Casilla>());

                // Inicio
                go = CrearCaminoInicio(camino[0], camino[1]);
                cas = go.GetComponent<Casilla>();
                cas.pintarCamino(pintar, i);
                go.transform.position += new Vector3(casillaAncho * offsetXCaminos[i], -casillaAlto * offsetYCaminos[i]); // princioi y fin
                caminosPintados[i].Add(go); // começo camino
                caminosCasillas[i].Add(cas);

                // Medio
                for (int j = 1; j < camino.Count - 1; j++) {
                    go = CrearCaminoCentro(camino[j - 1], camino[j], camino[j + 1]);
                    cas = go.GetComponent<Casilla>();
                    go.transform.position += new Vector3(casillaAncho * offsetXCaminos[i], -casillaAlto * offsetYCaminos[i]);
                    cas.pintarCamino(pintar, i);
                    caminosPintados[i].Add(go);
                    caminosCasillas[i].Add(cas);
                }

                // Fin
                go = CrearCaminoInicio(camino[camino.Count - 1], camino[camino.Count - 2]);
                go.transform.position += new Vector3(casillaAncho * offsetXCaminos[i], -casillaAlto * offsetYCaminos[i]); // princioi y fin
                cas = go.GetComponent<Casilla>();
                cas.pintarCamino(pintar, i);
                caminosPintados[i].Add(go); // Ultim del tronc
                caminosCasillas[i].Add(cas);

                // Colocamos las chapas en la posicion inicial del camino
                particulas[i].transform.position = go.transform.position;
                chapas[i].transform.position = go.transform.position;

            }
        }

        /// <summary>
        /// Chooses as the answer the route with the fewest segments. The strict &lt; keeps the
        /// lowest index on ties: counts [14, 11, 11] give answer 1.
        /// </summary>
        private void CalcularRespuesta(List<List<GameObject>> caminos) {

            // Calculamos caminos repetidos y la respuesta
            int size = caminos[0].Count;
            answer = 0;
            for (int i = 1; i < caminos.Count; i++) {
                if (caminos[i].Count < size) {
                    size = caminos[i].Count;
                    answer = i;
                }
            }

            // Establecemos la respuesta de los casillas (1 respuesta correcta) y el tronco al que pertenecen
            for (int i = 0; i < caminos.Count; i++) {
                for (int j = 0; j < caminos[i].Count; j++) {
                    Casilla cas = caminos[i][j].GetComponent<Casilla>();
                    // Only cells of the answer route are flagged correct, and every cell records
                    // its route index so Contestar can compare lengths.
                    cas.correct = i == answer;
                    cas.id = i;
                }
            }
        }

        /// <summary>
        /// Lengthens routes in a rotated order starting at a random index, with each target
        /// compounding diferenciaCaminos. With length 10 and factor 1.3, the three targets are 13,
        /// 16 and 21.
        /// </summary>
        private void MutarCaminos(List<List<Posicion>> caminos) {

            // Escogemos el principio (aleatorio) e intentamos que cada camino sea mayor que el anterior
            int principio = Random.Range(0, caminos.Count);
            float dificultad = diferenciaCaminos;

            for (int i = 0; i < caminos.Count; i++) {

                // The target is read from the route's length before it is mutated.
                int longitudTarget = (int)(caminos[(principio + i) % caminos.Count].Count * dificultad);
                List<Posicion> camino = caminos[(principio + i) % caminos.Count];

                // Nos creamos estructuras temporales ya que queremos asegurar los caminos bien formados
                List<Posicion> bloqueadas = new List<Posicion>(); 

                int it = 0;
                // On each pass two inner cells of the current route are blocked and the route is
                // searched again. Blocked cells build up in bloqueadas, which forces the detours
                // to grow.
                while (camino.Count < longitudTarget) {
                    it++;
                    if(it == 500){
                        Debug.Log("MutarCaminos it: " + it);
                        // Returning here leaves every route not yet processed at its current
                        // length.
                        return;
                    }

                    // Creamos matriz con los paths a pintar liberados
                    int[,] matriz = new int[tableroAlto, tableroAncho];
                    for (int j = 0; j < bloqueadas.Count; j++) {
                        matriz[bloqueadas[j].y, bloqueadas[j].x] = -1;
                    }

                    // Escogemos 2 posiciones random de la matriz base (evitando cogr le ultima)
                    int r1;
                    // Both picks fall in 1..Count-2, so the two endpoints are never blocked.
                    int r2 = Random.Range(1, camino.Count - 1);
                    do {
                        r1 = Random.Range(1, camino.Count - 1);
                    } while (r1 == r2);

                    // Marcamos las casillas como ocupadas
                    matriz[camino[r1].y, camino[r1].x] = -1;
                    matriz[camino[r2].y, camino[r2].x] = -1;

                    Posicion inicioBack = new Posicion(camino[r1].y, camino[r1].x);
                    Posicion finalBack = new Posicion(camino[r2].y, camino[r2].x);
                    bloqueadas.Add(inicioBack);
                    bloqueadas.Add(finalBack);

                    // Reconstruimos el camino
                    List<Posicion> path = BFS(camino[camino.Count - 1], camino[0], matriz);
                    // When the search fails, each blocked cell is released in turn. If all three
                    // searches fail, the current route is kept.
                    if ( path == null ) {
                        bloqueadas.Remove(inicioBack);
                        matriz[inicioBack.y, inicioBack.x] = 0;
                        path = BFS(camino[camino.Count - 1], camino[0], matriz);
                        if ( path == null ) {
                            bloqueadas.Remove(finalBack);
                            matriz[finalBack.y, finalBack.x] = 0;
                            path = BFS(camino[camino.Count - 1], camino[0], matriz);
                            if ( path == null ) {
                                Debug.Log("Mutar Caminos Rebuild NULL");
                                path = camino;
                            }
                        }
                    }                     

                    caminos[(principio + i) % caminos.Count] = path; // Camino nuevo
                    camino = caminos[(principio + i) % caminos.Count];                    
                }

                // Compounding here makes each later route aim higher than the one before.
                dificultad *= diferenciaCaminos;

            }
        }
        
        /// <summary>
        /// Dentro never lets the search reach columns 0 and tableroAncho - 1. This adds one cell on
        /// each side so the routes reach those edge columns: the last cell (x = 1) gets a neighbour
        /// at x = 0, and the first cell gets one at x + 1.
        /// </summary>
        private void AlargarFinales(List<List<Posicion>> caminos) {
            // Alargamos final y principio en +1 nones que al final tendran mas lergiro
            for (int i = 0; i < caminos.Count; i++) {

                List<Posicion> camino = caminos[i];
                Posicion p = camino[camino.Count - 1]; // Añadimos a la izquierda

                // Final
                camino.Add(new Posicion(p.y, p.x - 1));
                p = camino[0];
                camino.Insert(0, new Posicion(p.y, p.x + 1));
            }
        }

        private void GenerarCaminos() {

            // Y Inicio - Fin
            int[] inicios = { 0, tableroAlto / 2, tableroAlto - 1 };

            // Player/Destino
            int[] p = Utils.ShuffledIndexArray(3); // Source
            int[] d = Utils.ShuffledIndexArray(3); // Target


            // Generamos los 3 caminos
            List<List<Posicion>> caminos = new List<List<Posicion>>();
            for (int i = 0; i < 3; i++) {
                // A fresh empty matrix is used for each route, so the three searches do not block
                // each other.
                int[,] matriz = new int[tableroAlto, tableroAncho]; // matriz cada vez
                int y = inicios[p[i]];
                int endY = inicios[d[i]];
                // Each search runs from column 1 to column tableroAncho - 2, the outermost columns
                // Dentro allows.
                caminos.Add(this.BFS(y, 1, endY, tableroAncho - 2, matriz));
            }

            MutarCaminos(caminos);
            
            // This must run after MutarCaminos, because the added edge cells lie outside what the
            // search may use.
            AlargarFinales(caminos);

            // Caminos físicos
            CrearCaminos(caminos);

            // Calcular respuesta
            CalcularRespuesta(caminosPintados);


        }
        
        //
        // Comprobacion de limites del tablero
        //
        private bool Dentro(int y, int x) {
            // Columns 0 and tableroAncho - 1 are excluded; with tableroAncho 6, valid x runs from
            // 1 to 4, and every row counts.
            return !(x <= 0 || y < 0 || x >= tableroAncho - 1 || y >= tableroAlto);
        }

        // Debug
        private void PintarMatriz(int[,] m) {
            string s = string.Empty;
            for (int i = 0; i < m.GetLength(0); i++) {
                for (int j = 0; j < m.GetLength(1); j++) {
                    s = s + m[i,j] + " ";
                }
                s += System.Environment.NewLine;
            }
            Debug.Log(s);
        }

        // POJOs
        [System.Serializable]
        public class Nivel {

            public int ancho;
            public int alto;
        }

        public class Posicion {

            public int x;
            public int y;

            /// <summary>
            /// The constructor takes its arguments as (y, x), matching the [row, column] order used
            /// to index the matrices.
            /// </summary>
            public Posicion(int y, int x) {
                this.x = x;
                this.y = y;
            }

            public override string ToString() {
                return string.Format("[Posicion] y: {0}, x: {1}", y, x);
            }

        }


    }
}
