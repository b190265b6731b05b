/*
 * Follows the player's view horizontally, leading it in the facing direction and keeping the
 * camera inside the registered left and right borders. Borders is a static list shared by all
 * cameras, filled through RegisterBorder and UnregisterBorder.
 */
using System;
using System.Collections.Generic;
using MessageSystem;
using Model;
using UnityEngine;

namespace View
{
    public class MainCamera : MessagingBehaviour
    {
        public static MainCamera Instance;

        public Camera viewPort;
        
        public float shiftToPlayersDirection = 10.0f;
        public float dumping = 0.01f;

        public static readonly List<LocationBorder> Borders = new List<LocationBorder>();

        void Start()
        {
            Instance = this;
            viewPort = GetComponent<Camera>();
        }

        public static void RegisterBorder(LocationBorder border)
        {
            Borders.Add(border);
        }
        
        public static void UnregisterBorder(LocationBorder border)
        {
            Borders.Remove(border);
        }

        float ViewPortWidth()
        {
            if (!viewPort) return 0.0f;
            // Half the visible width of an orthographic camera: size 5 with aspect 1.6 gives 8.
            return viewPort.orthographicSize * viewPort.aspect;
        }

        void Update()
        {
            var location = Location.Instance;
            if (!location || !location.playerView) return;
            
            Character player = location.playerView;
            
            var position = transform.position;
            position.x = player.transform.position.x;
            // Mathf.Sign returns 1 for 0, so a player with zero direction counts as facing right.
            position.x += shiftToPlayersDirection * Mathf.Sign(player.direction.x);
            
            LocationBorder leftBorder = Borders.Find((b) => b.type == LocationBorder.Type.Left);
            LocationBorder rightBorder = Borders.Find((b) => b.type == LocationBorder.Type.Right);
            
            float width = ViewPortWidth(); 
            
            if (leftBorder != null) position.x = Math.Max(position.x, leftBorder.transform.position.x + width);           
            // The right clamp is applied last, so it wins when the borders are closer together
            // than the view width.
            if (rightBorder != null) position.x = Math.Min(position.x, rightBorder.transform.position.x - width);           

            // With the default dumping of 0.01 the camera moves 1% of the way each frame, so its
            // speed depends on frame rate.
            transform.position = Vector3.Lerp(transform.position, position, dumping);
        }
    }
}
