/*
 * Simulates a hanging strip as a chain of points drawn by a LineRenderer. Start places
 * pointsInStrip points at this object's position and joins each neighbouring pair with a beam.
 * Each FixedUpdate then runs the beam constraints, then integration, then copies positions into
 * the renderer, in that order. The first and last points are pinned to pointA and pointB every
 * step and flagged so the constraint pass never moves them.
 */
using UnityEngine;
using System.Collections.Generic;

public class StripManager : MonoBehaviour
{
    public List<Point> points = new List<Point>();
    public List<Beam> beams = new List<Beam>();

    public Transform pointA;
    public Transform pointB;
    public int pointsInStrip;
    public LineRenderer lr;
    public float distance;
    public Vector3 gravity;
	public float damping;



    void Start()
	{
        // The vertex count must equal the number of points, since PointsRender writes one vertex
        // per point; with fewer than two points no beams are made.
        lr.SetVertexCount(pointsInStrip);
        for (var i = 0; i < pointsInStrip; i++)
        {
            points.Add(new Point(transform.position));
        }

        for (var i = 0; i < points.Count - 1; i++)
        {
            beams.Add(new Beam(points,i,i+1,distance));
        }

    }

    void FixedUpdate()
    {
        PointsInteraction();

        PointsIntegratiion();

        PointsRender();
    }

    void PointsIntegratiion()
    {
        for (var i = 0; i < points.Count; i++)
        {
            if (i == 0)
            {
                points[i].inColision = true;
                points[i].pos = pointA.position;
            }
            else if (i == points.Count - 1)
            {
                points[i].inColision = true;
                points[i].pos = pointB.position;
            }
            else
            {
                // Velocity is implied by the last move, pos minus oldPos; damping scales it, so
                // 0.99 keeps 99% of the previous step's motion before gravity is added.
                var pointVector = points[i].pos - points[i].oldPos;
                points[i].oldPos = points[i].pos;
                var move = (pointVector * damping) + (gravity*Time.deltaTime);
                points[i].inColision = false;
                points[i].pos += move;
            }
        }
    }

   void PointsInteraction()
   {

       for(var i = 0; i < beams.Count; i++)
       {
           var vec = beams[i].p1.pos - beams[i].p2.pos;
           var nVec = vec.normalized;
           var projVec = Vector3.Dot(vec, nVec);
           // Each free end covers half the gap: with a rest distance of 1 and a separation of 1.4
           // this gives -0.2, so both points move 0.2 toward each other.
           var distance = 0.5f*(this.distance - projVec);

           if(!beams[i].p2.inColision)
           {
               // When the other end is pinned, this end takes the whole correction, 0.4 in that
               // example.
               if (beams[i].p1.inColision) distance *= 2;
               beams[i].p2.pos += -nVec * distance;
            }

           if (!beams[i].p1.inColision)
           {
               if (beams[i].p2.inColision) distance *= 2;
               beams[i].p1.pos += nVec * distance;
           }
        }
    }

    void PointsRender()
    {
        for (var i = 0; i < points.Count; i++)
        {
            lr.SetPosition(i, points[i].pos);
        }
    }


    public class Point
    {
        public Vector3 pos;
        public Vector3 oldPos;
        public bool inColision = false;

        public Point(Vector3 startPos)
        {
            pos = oldPos = startPos;
        }

    }
    public class Beam
    {
        public Point p1;
        public Point p2;
        public float len;

        public Beam(List<Point> points,int pA,int pB, float distance)
        {
            p1 = points[pA];
            p2 = points[pB];
            len = distance;
        }

    }
   

}
