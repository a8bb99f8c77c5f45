/*
 * Draws a wind symbol made of a shaft with triangles and barbs that encode the speed. Draw
 * rebuilds the shapes in unit coordinates in the shared Lines and Trials lists. It then composes
 * rotation by angle, scaling by MarkSize and translation to (x, y) in the shared CorrdinateChange,
 * maps each shape through it and draws with GDI+.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;


namespace SolmeLix
{
	public class GoneWithTheWind
	{
		//定义飘在天空中的箭头的结构
		private class WindLine
		{
			public double x1,  y1, x2, y2;
		}
		//定义飘在空中的三角形的结构
		private class WindTrial
		{
			public double x1, y1, x2, y2, x3, y3;
		}
		//定义坐标变换矩阵
		private CorrdinateChange change;
		//定义飘在天空中的箭头集合
		private ArrayList Lines;
		//定义飘在天空中的三角形的集合
		private ArrayList Trials;
		public double MarkSize = 24;

		public GoneWithTheWind()
		{
			Lines = new ArrayList();
			Trials = new ArrayList();
			change = new CorrdinateChange();
			change.identity_matrix();
		}

		//在绘制函数中绘制箭头即可
		private void GetLine(double x, double y, double length, ref double Endx, ref double Endy)
		{
			// Moves length units from (x, y) up and to the left, 22.5° above the negative x axis,
			// with 3.14159 used for π.
			Endx = x - length * Math.Cos(1.0 / 8.0 * 3.14159);
			Endy = y + length * Math.Sin(1.0 / 8.0 * 3.14159);
		}

		public void Draw(Graphics g, Pen myPen, SolidBrush myBrush, int x, int y, double speed, double angle, int Height)
		{
			// 参见：水文气象灾害地图集
			double rr = 1.0;
			int nCutNum = 12;
			// More steps (12 rather than 6) make the spacing dr smaller, so at 50 and above the
			// marks sit closer together.
			if (speed >= 50)
			{
				nCutNum = 12;
			}
			else
			{
				nCutNum = 6;
			}
			double dr = rr / nCutNum;
			Lines.Clear();
			Trials.Clear();
			//垂直的箭头
			WindLine wl = new WindLine();
			wl.x1 = 0;
			wl.y1 = 0;
			wl.x2 = 0;
			wl.y2 = 1 * rr * 1.0;
			Lines.Add(wl);
			// At 2 or below only the shaft is drawn.
			if (speed <= 2)
			{
			}
			else
			{
				// The integer speed is split into 20s, 4s and 2s. For example, 47 gives two
				// triangles, one long barb ((47%20)/4 = 1) and one short barb (3/2 = 1).
				int nTemp = (int)speed; //速度的临时整数形式
				int v_20 = nTemp / 20;//20的个数
				int v_4 = (nTemp % 20) / 4;
				int v_2 = ((nTemp % 20) % 4) / 2;

				// m counts dr steps down from the top of the shaft; a triangle uses 2 and each
				// barb uses 1.
				int m = 0; //记录每次的刻度
				for (int i = 0; i < v_20; i++)
				{
					//当是20以上的时候用横着的三角
					WindTrial wt = new WindTrial();
					wt.x1 = 0;
					wt.y1 = 1 * rr  - 1.0 * m * dr;
					wt.x2 = 0.75 * rr;
					wt.y2 = wt.y1;
					wt.x3 = 0;
					wt.y3 = wt.y1 - 1.3 * dr;
					// This overwrites the x2, y2 set above, so the triangle's outer corner is 0.65
					// out from its lower point, which sits 1.3*dr below the top.
					GetLine(wt.x3, wt.y3, 0.65 * rr, ref wt.x2, ref wt.y2);
					Trials.Add(wt);
					m = m + 2;
				}
				//对于4来讲
				for (int i = 0; i < v_4; i++)
				{
					WindLine wl10 = new WindLine();
					wl10.x1 = 0;
					wl10.y1 = 1 * rr * 1.0 - 1.0 * m * dr;
					wl10.x2 = 0;
					wl10.y2 = .75 * rr;
					// The placeholder endpoint is replaced by GetLine.
					GetLine(wl10.x1, wl10.y1, 0.5 * rr, ref wl10.x2, ref wl10.y2);
					Lines.Add(wl10);
					m = m + 1;
				}
				for (int i = 0; i < v_2; i++)
				{
					WindLine wl5 = new WindLine();
					wl5.x1 = 0;
					// A short barb that is the only mark is placed one dr below the top instead of
					// at it. For example, speed 3 with dr = 1/6 puts it at 5/6.
					if (m == 0) wl5.y1 = 1 * rr - 1.0 * dr;
					else wl5.y1 = 1 * rr - 1.0 * m * dr;
					wl5.x2 = 0;
					wl5.y2 = 0.5 * rr;
					GetLine(wl5.x1, wl5.y1, 0.3 * rr, ref wl5.x2, ref wl5.y2);
					Lines.Add(wl5);
					m = m + 1;
				}
			}

			//开始坐标变换了
			change.identity_matrix();
			change.multiply_in_rotation(angle);
			change.multiply_in_scale(MarkSize, MarkSize);
			change.multiply_in_translation(x, y);
			for (int i = 0; i < Lines.Count; i++)
			{
				double x1 = ((WindLine)Lines[i]).x1;
				double y1 = ((WindLine)Lines[i]).y1;
				double x2 = ((WindLine)Lines[i]).x2;
				double y2 = ((WindLine)Lines[i]).y2;
				change.do_dchange(ref x1, ref y1);
				change.do_dchange(ref x2, ref y2);
				// The int casts truncate toward zero.
				g.DrawLine(myPen, (int)x1, (int)y1, (int)x2, (int)y2);
			}
			// One point array is refilled and reused for each triangle.
			Point[] APoint = new Point[3];
			for (int i = 0; i < Trials.Count; i++)
			{
				double x1 = ((WindTrial)Trials[i]).x1;
				double y1 = ((WindTrial)Trials[i]).y1;
				double x2 = ((WindTrial)Trials[i]).x2;
				double y2 = ((WindTrial)Trials[i]).y2;
				double x3 = ((WindTrial)Trials[i]).x3;
				double y3 = ((WindTrial)Trials[i]).y3;
				change.do_dchange(ref x1, ref y1);
				change.do_dchange(ref x2, ref y2);
				change.do_dchange(ref x3, ref y3);
				APoint[0] = new Point((int)x1, (int)y1);
				APoint[1] = new Point((int)x2, (int)y2);
				APoint[2] = new Point((int)x3, (int)y3);
				g.FillPolygon(myBrush, APoint, FillMode.Winding);
			}
		}
	}
}
