/*
 * Static GDI+ helpers that paint panels with cut corners, speech-balloon tooltips whose tail
 * points at a given location, and light-and-dark frames and lines, all onto a Graphics object the
 * caller supplies. Each RectangleF overload truncates its rectangle to an integer Rectangle and
 * forwards to the Rectangle version. The shape methods build a closed point list first. They fill
 * it with a solid or vertical gradient brush, then outline it in three passes: a ControlDark
 * border, a translucent light copy shifted up-left and a translucent dark copy shifted down-right.
 * Every pen and brush is created and disposed inside the call, and any SmoothingMode change is
 * undone before returning.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WorkTracer.Drawing
{
	/// <summary>
	/// Holds no instance state; the only fields are the two static images used by DrawToolTip.
	/// </summary>
	public class Primitives
	{
		/// <summary>
		/// Built once, during static initialisation, by passing the result of 儼.刉.漢 on this literal
		/// to Tools.毫; DrawToolTip draws it at its own Width and Height when bMail is true.
		/// </summary>
		private static Image mailIcon = Tools.毫(儼.刉.漢("bGlyyDMyQwH1z/hddxyn560rDHkJPNSeBwhiZGR6g5hiDatxFP9lZZHV1pqNqOYzj/U1DPPD0ip7whSYzm9wesbGf2Z4RwOdFEPcgGsqorr1VI1RmktucdhwyPP6cpzdkXRJ6O0wbQVgIckTeZZlPm/1MCiLvCZWd+EHpLwB3q0g7GOWOkLDabvkgQEtwKPIULQlC89SxEg59KPKeGkxyF9byBzUl1/aquxfiAcRp62XFNtsavW+ra97KR5Irt/A+OIVbch8DVI5Zt03KzqLtWaEkr6I+iGVU5qhscvrIazYvZGSXkNceGCl2p0Dzlnq1nF8O+aRBece0VtIvGcSbMGpCsxjmxqO1bdF5L5mT8ckQsAjVW51l8jWD38tYZb1dsCMyJesQMBk5xU/sZjw7JkJuQgptJ+/8HrcVi6BUpojLPWicjH2LPI/M/K6l9kta8LnIsSSEt9yzkmzeI5zun4FgRFP6fOftmqjX5ANa8z0hxhtl862Gm0pTbgDI/2/5QORYu2zGLee7Rw6UHPD08HwnvAiBnO7/u5pYnCEfaF3TcMw8ajAnMI8O70klLt8+MdOBRqKiCcnB6F7FLKiiaoVYtDyyiGn1fYvWnuVKczIgQFZ6+jURUuwj7A24J6HvZwymvyrJ/ASyfZ5dwvoVc9Uc5yny6WG8Pwl6ijQXrXcPEVVS3yZsQvLi5g8IG9uM/AKJCXMNAeiYRsMJXa2Tg9IAWkY/yY8lJMOqFiAB7r1fxKEd3YmsnobQ2Gqgt5Owdpf61o/bCPcvzBEhWgyolGXasTqEI8QZDQ1yUh7zNAHyH7n3YJiu3iVBIiWc+M64LEwEuN0oE/xVuehH+dYdVzhAyv9c4f7RbYmjE/sLlhxqj/NwDv6DeFyjaX3MuWFloimgQyjIPZFJCn6s9i47oVCJ0KTReyyan3eu7NAkmsOCHDfwdWcdmyreqM/mQ7dylJxSnJh8JYPC0e2ltPIlYhVatejR5T8fzX5dE42klumJ50y423Eum7yyNITHKCTZrCP7pq5Y98YySiTLB7NQEiE7wjvh4J7wjnWJ/UJV+VqdubqAJ1TNgqpv0KAV8m0dLFpV8L3WHUE14MoPoTPDX8Al3llr3B0XwjLGdoFbW9P7NOthwPDhdSegretslN1oB/AMzUVdoPBDTfgeps40aKnFW9mm2SHSlkcuW2LiNJEK7xC1XnTMVg6VWS++vn3w6LNcUiRFqXhalqAVYm710vGmiieUTwA7Y0ipFmDC2iOLrp2Pp+3Hvx+7VlEWTf8rIs09OYyPlhvkm4XFScV40vauEMg3L5bcz6FLCz81Hrd9foOX6tRP1/UlzzdMUYIPELIzUIAI7IRQuDAZ7fmV5jTSstQz9kVzYt7CdBtpLL6BicmAXAb7VGYfA54GQFyG5KDTsWOI8OZ2BX7k0jCV1rDeY7MQ3YiZOqoaaBX1zG/TGrKztbb5FcmDKXraJ+ieYAND6F5qXddRDLmaleVyOlk4EJLyCgcsAoLJKfXnhf3U9mIeHsj2WHM3snCxRRMM311yYPqKU1I2JhHwhlFyMauH5uOsgXvWm7iHb3/P/WPn4Tg5ZeyENwXLmq4noVGI5JxBVhIL/+X9z4Q+1povu9nVy3aHk9i1/vDPNboOTRfMFfYJbg2Fh46cOSrz5O+3bvDy0NERPirUpetlWFWfA0OmIxGKHnEjsWQj5YshXSYtguipMugRN1mX97PV+ufw4ne6bVzmidAGBf4vgPtW0/MD9Gr92qTmwOtzKSSx6SwmZMu5Nhi4oYDl7UtXXszyYkj5rDvoEftZmrfprsTqguk35cwAjMe/GfQHPH+izJQuf7776tRoZ+kVfHlReHpV3A3dVfFbiN3q1zg6cQc+7TKHyoVs6JsbAisliSq/IJrU4I8qCh9CW+abzLpJcwp4fBIQ5DbJuGPqliMVSjNIBui2iO7YAGOIE551/Yb+Ra62kNM6Zli3u12dMWvbPd5VptxnUG01vD35BOsHDWFd9uKcCsSD4hOGO6lzLrEvU8yOYuz77jhjsI/e4HXlTNxWByY+Bxn+eulzwtZtPBwqUaZ/3n14jElIj1Xe3dNKh7Py3Y9LyHypbuSMGKAMEN7e9h2PxwziZPd7gvFJBuVG471LKSD7JZz4JoqW8Lx68gTOjhPCXMnVyD87B4QOE4viBGYvk29gdBysK84VmV0/hBNJ9I5T7ogo6PksLOeqdQgIJo8EWDGu8F0glGbzDx8os0+X6fDtody7ZzeNmBKGJfmOOkIYYQgK6pNAinlBwouWgll5Px7eo9LSBHTlqthgjVkJHcnE46bsuVXTFsiqAQ4pBSLq9/evF1ow3iKk2Xwpm9dyYIRho1uNU4rSjIq3gI2AmD286CrPYon0SWuLp0QjAwn1VQBnbLvleXLqxa7JTV4fDtGMPlp9NJ2U2GTn3z/zwHPjXXPdn95QHQ06RD6PzKkGrKzHGBgGAKKpgH44pf4idlzgZpoLRBr6K84OXPNu6u216OC0okVN0YFG7nosDlD3H2+bLhQ6bduXPant4rzmGSSTYv63KSLaTTJ1TB69AIj7Uzvj2NniVhRvuxJQ8bTMP+3W6xkF71EFvI4LQ6PN5oh21H5RrwjqtfyU94jSDmyFWFH1mtbJOmd3QOd6Lzt4+WEpq5KkrzmmdjDOna9jHqHKx3iKrQ23cpAyLszrhioaFBAv6EJQDs/YCL1KttktEjjb8dCaJac9J1P7DK/+Vp01LvxDWMCMnfXNHuIb9HbhL4oPQYEEpAb5XY3xlUHJTCfqkodcVLV93QcyVBcJZK3HxE/nbpDoMPkF4f2YdYd8rJpXEqI6BXV9o1CG4rz69fe7Ak+Pber9NwDPkt9TzZxVgIA51ef7cPHBPMWxMjYcuP18aAg1WsPXhN2VcDBBWN0048aaKcx8Yg5ALTqU9sDQ7/0ntbgHhNDcrymAZEsX6YP+jNhbagCxHajJ9bel748KfMB2wI6+NqOjVNy62jaP+bpbu7K1KrW/1nX/A/54ejs+6s9XTdTtaslERoo6f+LmT94ud6vn309hBDQ/Pbv6oEBIm7d5UdM881+ptOyBwNv0TuzDClkOIY53k8lgjvagk3PTaCforkBRZsYEn5slHSeZJvKMH0dKcFHZwak4c7+Ee7EMoAlImr4vlhfzza+cNEEzRqb+r5xg+D/po98V4WbJMjsbxtGxk5FmnFIWyZocBCvqNy+SIrCazl5QIwVTzl7teaCiVNNLs6encIxcKaottKQHjVQG5u3uhT7FPPZBaol6Wb/nDlq3qzU8rUPnsaDbPp0ToJz0HoAcunVqvSoy9Cfot/ruBBkKXS9SNU0t25bkKvn5xW2B5+aIk5IJZ7q63XyrwYY392OOLunJJ0xHRslU6wuqAdxaF5uPro88f4EWjaJFhILdWQL7t+sN0ISd9+kqWm+9JJ4e93r287ASeSNVbfVJlAHGdFOsOe8MgmcNri079M0oYzRpzAXKD3UhmoZA+E0vsmvHsZPF7YfY2y3uknu0u33i9WB7GiYv7WjJquXhzYkWVWN5XftUBF5uurvdSddqhDsP3bOxhS/55uGyYq9JK   +N"));
		/// <summary>
		/// Built the same way at static initialisation; DrawToolTip draws it at the lower-left
		/// corner when bTree is true.
		/// </summary>
		private static Image treeIcon = Tools.毫(儼.刉.漢("bGlyyDMyQwH1z/hddxyn560rDHkJPNSeBwhiZGR6g5hiDatxFP9lZZHV1pqNqOYzj/U1DPPD0ip7whSYzm9wesbGf2Z4RwOdFEPcgGsqorr1VI1RmktucdhwyPP6cpzdkXRJ6O0wbQVgIckTeZZlPm/1MCiLvCZWd+EHpLwB3q0g7GOWOkLDabvkgQEtwKPIULQlC89SxEg59KPKeGkxyF9byBzUl1/aquxfiAcRp62XFNtsavW+ra97KR5Irt/A+OIVbch8DVI5Zt03KzqLtWaEkr6I+iGVU5qhscvrIazYvZGSXkNceGCl2p0Dzlnq1nF8O+aRBece0VtIvGcSbMGpCsxjmxqO1bdF5L5mT8ckQsAjVW51l8jWD38tYZb1dsCMyJesQMBk5xU/sZjw7JkJuQgptJ+/8HrcVi6BUpojLPWicjH2LPI/M/K6l9kta8LnIsSSEt9yzkmzeI5zun4FgRFP6fOftmqjX5ANa8z0hxhtl862Gm0pTbgDI/2/5QORYu2zGLee7Rw6UHPD08HwnvAiBnO7/u5pYnCEfaF3TcMw8ajAnMI8O70klLt8+MdOBRqKiCcnB6F7FLKiiaoVYtDyyiGn1fYvWnuVKczIgQFZ6+jURUuwj7A24J6HvZwymvyrJ/ASyfZ5dwvoVc9Uc5yny6WG8Pwl6ijQXrXcPEVVS3yZsQvLi5g8IG9uM/AKJCXMNAeiYRsMJXa2Tg9IAWkY/yY8lJMOqFiAB7r1fxKEd3YmsnobQ2Gqgt5Owdpf61o/bCPcvzBEhWgyolGXasTqEI8QZDQ1yUh7zNAHyH7n3YJiu3iVBIiWc+M64LEwEuN0oE/xVuehH+dYdVzhAyv9c4f7RbYmjE/sLlhxqj/NwDv6DeFyjaX3MuWFloimgQyjIPZFJCn6s9i47oVCJ0KTReyyan3eu7NAkmsOCHDfwdWcdmyreqM/mQ7dylJxSnJh8JYPC0e2ltPIlYhVatejR5T8fzX5dE42klumJ50y423Eum7yyNITHKCTZrCP7pq5Y98YySiTLB7NQEiE7wjvh4J7wjnWJ/UJV+VqdubqAJ1TNgqpv0KAV8m0dLFpV8L3WHUE14MoPoTPDX8Al3llr3B0XwjLGdoFbW9P7NOthwPDhdSegretslN1oB/AMzUVdoPBDTfgeps40aKnFW9mm2SHSlkcuW2LiNJEK7xC1XnTMVg6VWS++vn3w6LNcUiRFqXhalqAVYm710vGmiieUTwA7Y0ipFmDC2iOLrp2Pp+3Hvx+7VlEWTf8rIs09OYyPlhvkm4XFScV40vauEMg3L5bcz6FLCz81Hrd9foOX6tRP1/UlzzdMUYIPELIzUIAI7IRQuDAZ7fmV5jTSstQz9kVzYt7CdBtpLL6BicmAXAb7VGYfA54GQFyG5KDTsWOI8OZ2BX7k0jCV1rDeY7MQ3YiZOqoaaBX1zG/TGrKztbb5FcmDKXraJ+ieYAND6F5qXddRDLmaleVyOlk4EJLyCgcsAoLJKfXnhf3U9mIeHsj2WHM3snCxRRMM311yYPqKU1I2JhHwhlFyMauH5uOsgXvWm7iHb3/P/WPn4Tg5ZeyENwXLmq4noVGI5JxBVhIL/+X9z4Q+1povu9nVy3aHk9i1/vDPNboOTRfMFfYJbg2Fh46cOSrz5O+3bvDy0NERPirUpetlWFWfA0OmIxGKHnEjsWQj5YshXSYtguipMugRN1mX97PV+ufw4ne6bVzmidAGBf4vgPtW0/MD9Gr92qTmwOtzKSSx6SwmZMu5Nhi4oYDl7UtXXszyYkj5rDvoEftZmrfprsTqguk35cwAjMe/GfQHPH+izJQuf7776tRoZ+kVfHlReHpV3A3dVfFbiN3q1zg6cQc+7TKHyoVs6JsbAisliSq/IJrU4I8qCh9CW+abzLpJcwp4fBIQ5DbJuGPqliMVSjNIBui2iO7YAGOIE551/Yb+Ra62kNM6Zli3u12dMWvbPd5VptxnUG01vD35BOsHDWFd9uKcCsSD4hOGO6lzLrEvU8yOYuz77jhjsI/e4HXlTNxWByY+Bxn+eulzwtZtPBwqUaZ/3n14jElIj1Xe3dNKh7Py3Y9LyHypbuSMGKAMEN7e9h2PxwziZPd7gvFJBuVG471LKSD7JZz4JoqW8Lx68gTOjhPCXMnVyD87B4QOE4viBGYvk29gdBysK84VmV0/hBNJ9I5T7ogo6PksLOeqdQgIJo8EWDGu8F0glGbzDx8os0+X6fDtody7ZzeNmBKGJfmOOkIYYQgK6pNAinlBwouWgll5Px7eo9LSBHTlqthgjVkJHcnE46bsuVXTFsiqAQ4pBSLq9/evF1ow3iKk2Xwpm9dyYIRho1uNU4rSjIq3gI2AmD286CrPYon0SWuLp0QjAwn1VQBnbLvleXLqxa7JTV4fDtGMPlp9NJ2U2GTn3z/zwHPjXXPdn95QHQ06RD6PzKkGrKzHGBgGAKKpgH44pf4idlzgZpoLRBr6K84OXPNu6u216OC0okVN0YFG7nosDlD3H2+bLhQ6bduXPant4rzmGSSTYv63KSLaTTJ1TB69AIj7Uzvj2NniVhRvuxJQ8bTMP+3W6xkF71EFvI4LQ6PN5oh21H5RrwjqtfyU94jSDmyFWFH1mtbJOmd3QOd6Lzt4+WEpq5KkrzmmdjDOna9jHqHKx3iKrQ23cpAyLszrhioaFBAv6EJQDs/YCL1KttktEjjb8dCaJac9J1P7DK/+Vp01LvxDWMCMnfXNHuIb9HbhL4oPQYEEpAb5XY3xlUHJTCfqkodcVLV93QcyVBcJZK3HxE/nbpDoMPkF4f2YdYd8rJpXEqI6BXV9o1CG4rz69fe7Ak+Pber9NwDPkt9TzZxVgIA51ef7cPHBPMWxMjYcuP18aAg1WsPXhN2VcDBBWN0048aaKcx8Yg5ALTqU9sDQ7/0ntbgHhNDcrymAZEsX6YP+jNhbagCxHajJ9bel748KfMB2wI6+NqOjVNy62jaP+bpbu7K1KrW/1nX/A/54ejs+6s9XTdTtaslERoo6f+LmT94ud6vn309hBDQ/Pbv6oEBIm7d5UdM881+ptOyBwNv0TuzDClkOIY53k8lgjvagk3PTaCforkBRZsYEn5slHSeZJvKMH0dKcFHZwak4c7+Ee7EMoAlImr4vlhfzza+cNEEzRqb+r5xg+D/po98V4WbJMjsbxtGxk5FmnFIWyZocBCvqNy+SIrCazl5QIwVTzl7teaCiVNNLs6encIxcKaottKQHjVQG5u3uhT7FPPZBaol6Wb/nDlq3qzU8rUPnsaDbPp0ToJz0HoAcunVqvSoy9Cfot/ruBBkKXS9SNU0t25bkKvn5xW2B5+aIk5IJZ7q63XyrwYY392OOLunJJ0xHRslU6wuqAdxaF5uPro88f4EWjaJFhILdWQL7t+sN0ISd9+kqWm+9JJ4e93r287ASeSNVbfVJlAHGdFOsOe8MgmcNri079M0oYzRpzAXKD3UhmoZA+E0vsmvHsZPF7YfY2y3uknu0u33i9WB7GiYv7WjJquXhzYkWVWN5XftUBF5uurvdSddqhDsP3bOxhS/55uGyYq9JK   +N"));
		public static void DrawRectRound(Graphics g, RectangleF rect, int cricleR, Color clr1, Color clr2)
		{
			// The (int) casts truncate toward zero, so X 10.7 becomes 10 and Width 5.9 becomes 5;
			// the shape can sit up to a pixel left of or above the float rectangle.
			DrawRectRound(g, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), cricleR, clr1, clr2);
		}
		/// <summary>
		/// Paints a filled panel whose corners are straight diagonal cuts of cricleR pixels, not
		/// arcs, then gives it the shared three-pass outline; clr1 is the top colour and clr2 the
		/// bottom colour.
		/// </summary>
		public static void DrawRectRound(Graphics g, Rectangle rect, int cricleR, Color clr1, Color clr2)
		{
            // Walks the outline clockwise from the lower end of the left edge. For rect
            // (10,20,100,50) with cricleR 5 the points are (10,65) (10,25) (15,20) (105,20)
            // (110,25) (110,65) (105,70) (15,70) and back to (10,65).
            Point[] Pnt = new Point[9];
			Pnt[0] = new Point(rect.Left, rect.Bottom - cricleR);
			Pnt[1] = new Point(rect.Left, rect.Top + cricleR);
			Pnt[2] = new Point(rect.Left + cricleR, rect.Top);
			Pnt[3] = new Point(rect.Right - cricleR, rect.Top);
			Pnt[4] = new Point(rect.Right, rect.Top + cricleR);
			Pnt[5] = new Point(rect.Right, rect.Bottom - cricleR);
			Pnt[6] = new Point(rect.Right - cricleR, rect.Bottom);
			Pnt[7] = new Point(rect.Left + cricleR, rect.Bottom);
			// Repeats the first point so the list is explicitly closed for FillPolygon and
			// DrawPolygon.
			Pnt[8] = new Point(rect.Left, rect.Bottom - cricleR);
			
			// The shifted copies drop the closing point and are drawn with DrawLines as open
			// paths, so they stop at the left end of the bottom edge and have no segment back up
			// to the start.
			Point[] Pnt1 = new Point[Pnt.Length - 1];
			Point[] Pnt2 = new Point[Pnt.Length - 1];
			
            for (int i = 0; i < Pnt.Length-1; i++)
			{
				Pnt1[i].X = Pnt[i].X + 1;
				// Points lying on the bottom edge keep their Y, so the dark inner line on that
				// edge stays on row rect.Bottom instead of dropping below the panel; in the
				// example (105,70) becomes (106,70).
				if (Pnt[i].Y < rect.Bottom)
				{
					Pnt1[i].Y = Pnt[i].Y + 1;
				}
				else
				{
					Pnt1[i].Y = Pnt[i].Y;
				}
				Pnt2[i].X = Pnt[i].X - 1;
				Pnt2[i].Y = Pnt[i].Y - 1;
			
			}
			
			// Equal colours need no gradient, so a plain SolidBrush is used.
			if (clr1 == clr2)
			{
				using (Brush myDrawLinearGradientBrush = new SolidBrush(clr1))
				{
					g.FillPolygon(myDrawLinearGradientBrush, Pnt);
				}
			}
			else
			{
				// The brush rectangle is only 1 pixel wide, but in Vertical mode the colour
				// depends on Y alone, so the gradient runs from rect.Y to rect.Bottom across the
				// whole width.
				using (LinearGradientBrush myDrawLinearGradientBrush = new LinearGradientBrush(new Rectangle(0, rect.Y, 1, rect.Height), clr1, clr2, LinearGradientMode.Vertical))
				{
					g.FillPolygon(myDrawLinearGradientBrush, Pnt);
				}
			}
			
			using (Pen gBRu = new Pen(SystemColors.ControlDark))
			{
				using (Pen gBRu1 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
				{
				    using (Pen gBRu2 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
				    {
						// Order matters: the solid border goes down first, then the translucent
						// highlight above-left and the translucent shadow below-right, so both
						// soft lines sit beside it.
						g.DrawPolygon(gBRu, Pnt);
						g.DrawLines(gBRu2, Pnt2);
						g.DrawLines(gBRu1, Pnt1);
    				}
   				}
			}
			Pnt1 = null;
			Pnt2 = null;
			Pnt = null;
		}
		
		public static void DrawRectRoundBorders(Graphics g, RectangleF rect, int cricleR)
		{
			DrawRectRoundBorders(g, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), cricleR);
		}
		/// <summary>
		/// Same outline geometry and three pens as DrawRectRound, with no fill, so whatever is
		/// already painted inside the rectangle stays visible.
		/// </summary>
		public static void DrawRectRoundBorders(Graphics g, Rectangle rect, int cricleR)
		{
            Point[] Pnt = new Point[9];
			Pnt[0] = new Point(rect.Left, rect.Bottom - cricleR);
			Pnt[1] = new Point(rect.Left, rect.Top + cricleR);
			Pnt[2] = new Point(rect.Left + cricleR, rect.Top);
			Pnt[3] = new Point(rect.Right - cricleR, rect.Top);
			Pnt[4] = new Point(rect.Right, rect.Top + cricleR);
			Pnt[5] = new Point(rect.Right, rect.Bottom - cricleR);
			Pnt[6] = new Point(rect.Right - cricleR, rect.Bottom);
			Pnt[7] = new Point(rect.Left + cricleR, rect.Bottom);
			Pnt[8] = new Point(rect.Left, rect.Bottom - cricleR);
			
			Point[] Pnt1 = new Point[Pnt.Length - 1];
			Point[] Pnt2 = new Point[Pnt.Length - 1];
			
            for (int i = 0; i < Pnt.Length-1; i++)
			{
				Pnt1[i].X = Pnt[i].X + 1;
				if (Pnt[i].Y < rect.Bottom)
				{
					Pnt1[i].Y = Pnt[i].Y + 1;
				}
				else
				{
					Pnt1[i].Y = Pnt[i].Y;
				}
				Pnt2[i].X = Pnt[i].X - 1;
				Pnt2[i].Y = Pnt[i].Y - 1;
			
			}
			
			using (Pen gBRu = new Pen(SystemColors.ControlDark))
			{
				using (Pen gBRu1 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
				{
				    using (Pen gBRu2 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
				    {
						g.DrawPolygon(gBRu, Pnt);
						g.DrawLines(gBRu2, Pnt2);
						g.DrawLines(gBRu1, Pnt1);
    				}
   				}
			}
			Pnt1 = null;
			Pnt2 = null;
			Pnt = null;
		}
		
		public static void DrawToolTip(Graphics g, Point pPnt, RectangleF rect, int cricleR, Color clr1, Color clr2)
		{
			DrawToolTip(g, pPnt, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), cricleR, clr1, clr2);
		}
		
		public static void DrawToolTip(Graphics g, Point pPnt, RectangleF rect, int cricleR, Color clr1, Color clr2, bool bMail, bool bTree)
		{
			DrawToolTip(g, pPnt, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), cricleR, clr1, clr2, bMail, bTree);
		}
		
		public static void DrawToolTip(Graphics g, Point pPnt, Rectangle rect, int cricleR, Color clr1, Color clr2)
		{
			DrawToolTip(g, pPnt, rect, cricleR, clr1, clr2, false, false);
		}
		
		/// <summary>
		/// Paints a balloon with cut corners and, when pPnt lies left of or right of rect, a
		/// triangular tail ending at pPnt. With bMail or bTree it also overlays a 16-pixel band
		/// with an icon along the top or bottom edge. A pPnt whose X is between rect.Left and
		/// rect.Right gives no tail.
		/// </summary>
		public static void DrawToolTip(Graphics g, Point pPnt, Rectangle rect, int cricleR, Color clr1, Color clr2, bool bMail, bool bTree)
		{
			// Twelve slots: nine for the cut-corner outline including the closing point, plus
			// three for a tail. The two tail tests use strict < X and > Right, so at most one tail
			// is ever added.
			Point[] Pnt = new Point[12];
			// Half the height of the tail's base on the rectangle edge; balloons under 40 pixels
			// tall get a narrower 8-pixel base instead of 12.
			int deltaTila = 6;
			if (rect.Height < 40)
			{
				deltaTila = 4;
			}
			int i = 0;
			Pnt[i++] = new Point(rect.Left, rect.Bottom - cricleR);
			// Left tail. The tail's base centre starts at pPnt.Y and is pulled back to 35 or 25
			// pixels from an edge when it comes within 15 pixels of it. Balloons 30 pixels tall or
			// less always centre it.
			if (pPnt.X < rect.X)
			{
				int deltaY = pPnt.Y; // Setting base point
				// Example: Top 100, Height 100, pPnt.Y 105. This is within 15 of the top, so
				// deltaY becomes 135, and the base spans 129 to 141. A pPnt above or below the
				// balloon is handled the same way.
				if (rect.Height > 80)
				{
					if (deltaY < rect.Top + 15)
					{
						deltaY = rect.Top + 35;
					}
					if (deltaY > rect.Bottom - 15)
					{
						deltaY = rect.Bottom - 35;
					}
				}
				else if (rect.Height > 30)
				{
					if (deltaY < rect.Top + 15)
					{
						deltaY = rect.Top + 25;
					}
					if (deltaY > rect.Bottom - 15)
					{
						deltaY = rect.Bottom - 25;
					}
				}
				else
				{
					deltaY = rect.Top + rect.Height / 2;
				}
				// Last guard: the base centre must have three half-widths of room on both sides.
				// Top 100, Height 35, pPnt.Y 100 gives 125 first, but 125 + 12 exceeds the bottom
				// at 135, so it falls back to the centre at 117.
				if (deltaY - deltaTila * 3 < rect.Top ||
				    deltaY + deltaTila * 3 > rect.Bottom)
				{
					deltaY = rect.Top + rect.Height / 2;
				}
				// Going up the left edge, the lower base corner comes first, then the tip, then
				// the upper corner, which keeps the polygon from crossing itself.
				Pnt[i++] = new Point(rect.Left, deltaY + deltaTila);
				Pnt[i++] = new Point(pPnt.X, pPnt.Y);
				Pnt[i++] = new Point(rect.Left, deltaY - deltaTila);
			}
            Pnt[i++] = new Point(rect.Left, rect.Top + cricleR);
			Pnt[i++] = new Point(rect.Left + cricleR, rect.Top);
			Pnt[i++] = new Point(rect.Right - cricleR, rect.Top);
			Pnt[i++] = new Point(rect.Right, rect.Top + cricleR);
			
			// Right tail, with the same placement rules; the base points are listed upper then
			// lower because the outline runs down the right edge.
			if (pPnt.X > rect.Right)
			{
				int deltaY = pPnt.Y; // Setting base point
				if (rect.Height > 80)
				{
					if (deltaY < rect.Top + 15)
					{
						deltaY = rect.Top + 35;
					}
					if (deltaY > rect.Bottom - 15)
					{
						deltaY = rect.Bottom - 35;
					}
				}
				else if (rect.Height > 30)
				{
					if (deltaY < rect.Top + 15)
					{
						deltaY = rect.Top + 25;
					}
					if (deltaY > rect.Bottom - 15)
					{
						deltaY = rect.Bottom - 25;
					}
				}
				else
				{
					deltaY = rect.Top + rect.Height / 2;
				}
				if (deltaY - deltaTila * 3 < rect.Top ||
				    deltaY + deltaTila * 3 > rect.Bottom)
				{
					deltaY = rect.Top + rect.Height / 2;
				}
				Pnt[i++] = new Point(rect.Right, deltaY - deltaTila);
				Pnt[i++] = new Point(pPnt.X, pPnt.Y);
				Pnt[i++] = new Point(rect.Right, deltaY + deltaTila);
			}
			Pnt[i++] = new Point(rect.Right, rect.Bottom - cricleR);
			Pnt[i++] = new Point(rect.Right - cricleR, rect.Bottom);
			Pnt[i++] = new Point(rect.Left + cricleR, rect.Bottom);
			Pnt[i++] = new Point(rect.Left, rect.Bottom - cricleR);
			// Without a tail only nine slots are filled, so slots 9 to 11 copy the closing point.
			// The fill and border then just revisit that point.
			for (; i < Pnt.Length; i++)
            {
                Pnt[i] = Pnt[i-1];
            }
			
			Point[] Pnt1 = new Point[Pnt.Length - 1];
			Point[] Pnt2 = new Point[Pnt.Length - 1];
			
			// The shifted copies cover the first eleven points, so padded copies of the closing
			// point are included and the open lines end at that corner.
			for (int j = 0; j < Pnt.Length-1; j++)
			{
				Pnt1[j].X = Pnt[j].X + 1;
				if (Pnt[j].Y < rect.Bottom)
				{
					Pnt1[j].Y = Pnt[j].Y + 1;
				}
				else
				{
					Pnt1[j].Y = Pnt[j].Y;
				}
				Pnt2[j].X = Pnt[j].X - 1;
				Pnt2[j].Y = Pnt[j].Y - 1;
			}
			
			if (clr1 == clr2)
			{
				using (Brush myDrawLinearGradientBrush = new SolidBrush(clr1))
				{
					g.FillPolygon(myDrawLinearGradientBrush, Pnt);
				}
			}
			else
			{
				using (LinearGradientBrush myDrawLinearGradientBrush = new LinearGradientBrush(new Rectangle(0, rect.Y, 1, rect.Height), clr1, clr2, LinearGradientMode.Vertical))
				{
					g.FillPolygon(myDrawLinearGradientBrush, Pnt);
				}
			}
			
			// Antialiasing is turned on only for the outline of gradient balloons; the fill is
			// always drawn in the caller's mode, and the original mode is restored after the pens
			// are disposed.
			SmoothingMode temp = g.SmoothingMode;
			if (clr1 != clr2)
			    g.SmoothingMode = SmoothingMode.HighQuality;
			
			using (Pen gBRu = new Pen(SystemColors.ControlDark))
			{
				using (Pen gBRu1 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
				{
				    using (Pen gBRu2 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
				    {
						g.DrawPolygon(gBRu, Pnt);
						g.DrawLines(gBRu2, Pnt2);
						g.DrawLines(gBRu1, Pnt1);
    				}
   				}
			}
			if (clr1 != clr2)
			    g.SmoothingMode = temp;
			
			Pnt1 = null;
			Pnt2 = null;
			Pnt = null;
			
			// The top band is a separate cut-corner panel with the colours swapped, so its
			// gradient runs opposite to the balloon's. It is painted after the outline and covers
			// it along the top, and the icon goes 6 pixels in from the left edge.
			if (bMail)
			{
			    DrawRectRound(g, new Rectangle(rect.Left, rect.Top, rect.Width, 16), cricleR, clr2, clr1);
			    g.DrawImage(mailIcon, rect.Left + 6, rect.Top, mailIcon.Width, mailIcon.Height);
			}
			// Same band along the bottom 16 pixels; the icon's bottom sits one pixel above
			// rect.Bottom whatever its height.
			if (bTree)
			{
			    DrawRectRound(g, new Rectangle(rect.Left, rect.Bottom - 16, rect.Width, 16), cricleR, clr2, clr1);
			    g.DrawImage(treeIcon, rect.Left + 6, rect.Bottom - treeIcon.Height - 1, treeIcon.Width, treeIcon.Height);
			}
		}
		
		/// <summary>
		/// Draws a frame of two shades around a rectangle inset by one pixel, then a
		/// ColorModif-adjusted ControlDarkDark rectangle on the inset itself. The outer bottom and
		/// right lines land on row rect.Bottom and column rect.Right.
		/// </summary>
		public static void DrawRectXP(Graphics g, Rectangle rect)
		{
		    Rectangle rt = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
		    using (Pen p1 = new Pen(Color.FromArgb(179, 176, 172)))
		    {
		        using (Pen p2 = new Pen(Color.FromArgb(229, 226, 222)))
		        {
		            using (Pen p3 = new Pen(Tools.ColorModif(SystemColors.ControlDarkDark, 35)))
		            {
		                // Lighter pen: outer top and left edges on the rectangle's own first row
		                // and column, plus inner bottom and right lines one pixel inside the
		                // inset.
		                g.DrawLine(p2, rt.X - 1, rt.Y - 1, rt.Right + 1, rt.Y - 1);
		                g.DrawLine(p2, rt.X - 1, rt.Y - 1, rt.X - 1, rt.Bottom + 1);
		                g.DrawLine(p2, rt.X + 2, rt.Bottom - 1, rt.Right - 1, rt.Bottom - 1);
		                g.DrawLine(p2, rt.Right - 1, rt.Y + 2, rt.Right - 1, rt.Bottom - 1);
		                // Darker pen: inner top and left lines one pixel inside the inset, plus
		                // outer bottom and right lines one pixel outside it, the reverse of the
		                // lighter pen's placement.
		                g.DrawLine(p1, rt.X + 1, rt.Y + 1, rt.Right, rt.Y + 1);
		                g.DrawLine(p1, rt.X + 1, rt.Y + 1, rt.X + 1, rt.Bottom - 1);
		                g.DrawLine(p1, rt.X, rt.Bottom + 1, rt.Right + 1, rt.Bottom + 1);
		                g.DrawLine(p1, rt.Right + 1, rt.Y, rt.Right + 1, rt.Bottom + 1);
		                g.DrawRectangle(p3, rt);
		            }
		        }
		    }
		}
		
		/// <summary>
		/// Variant made of four rectangles. The pens are created before the using blocks, which
		/// then dispose them in reverse order.
		/// </summary>
		public static void DrawRectXPBest(Graphics g, Rectangle rect)
		{
		    Rectangle rt = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 2, rect.Height - 2);
		    Pen p1 = new Pen(Tools.ColorModif(SystemColors.ControlDarkDark, 35));
		    Pen p2 = new Pen(SystemColors.Control, 3);
		    Pen p3 = new Pen(Color.FromArgb(100, SystemColors.ControlDark));
		    Pen p4 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight));
		    using (p1)
		    {
		        using (p2)
		        {
		            using (p3)
		            {
		                using (p4)
		                {
		                    // A 3-pixel Control-coloured pen, centred on the inset outline, first
		                    // repaints a band one pixel either side of it in the control colour.
		                    g.DrawRectangle(p2, rt.X, rt.Y, rt.Width, rt.Height);
		                    // The translucent highlight is shifted up-left and the translucent
		                    // shadow down-right. The opaque frame is drawn last at the inset so it
		                    // stays on top of both.
		                    g.DrawRectangle(p4, rt.X - 1, rt.Y - 1, rt.Width, rt.Height);
		                    g.DrawRectangle(p3, rt.X + 1, rt.Y + 1, rt.Width, rt.Height);
		                    g.DrawRectangle(p1, rt);
		                }
		            }
		        }
		    }
		}
		
		/// <summary>
		/// Draws two parallel one-pixel lines around the line p1-p2, light on the upper or left
		/// side and darker on the lower or right side. For horizontal and vertical lines the row or
		/// column between p1 and p2 is left untouched.
		/// </summary>
		public static void DrawLineXP(Graphics g, Point p1, Point p2)
		{
		    using (Pen p11 = new Pen(Color.FromArgb(179, 176, 172)))
		    {
		        using (Pen p22 = new Pen(Color.FromArgb(229, 226, 222)))
		        {
		            // Horizontal: light row p1.Y - 1 from p1.X to p2.X - 1, dark row p1.Y + 1 from
		            // p1.X + 1 to p2.X, so the two lines are offset by one pixel along the line.
		            if (p1.Y == p2.Y)
		            {
		                g.DrawLine(p22, p1.X, p1.Y - 1, p2.X - 1, p2.Y - 1);
		                g.DrawLine(p11, p1.X + 1, p1.Y + 1, p2.X, p2.Y + 1);
		            }
		            else if (p1.X == p2.X)
		            {
		                g.DrawLine(p22, p1.X - 1, p1.Y, p2.X - 1, p2.Y - 1);
		                g.DrawLine(p11, p1.X + 1, p1.Y + 1, p2.X + 1, p2.Y);
		            }
		            else
		            {
		                // Diagonal: the dark line goes exactly on p1-p2 and the light one is
		                // shifted one pixel up and left.
		                g.DrawLine(p22, p1.X - 1, p1.Y - 1, p2.X - 1, p2.Y - 1);
		                g.DrawLine(p11, p1.X, p1.Y, p2.X, p2.Y);
		            }
		        }
		    }
		}
		
		/// <summary>
		/// Same geometry as DrawLineXP with translucent ControlDark and ControlLightLight pens, so
		/// the colours follow the system palette and blend with the background.
		/// </summary>
		public static void DrawLineXPBest(Graphics g, Point p1, Point p2)
		{
		    using (Pen p11 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
		    {
		        using (Pen p22 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
		        {
		            if (p1.Y == p2.Y)
		            {
		                g.DrawLine(p22, p1.X, p1.Y - 1, p2.X - 1, p2.Y - 1);
		                g.DrawLine(p11, p1.X + 1, p1.Y + 1, p2.X, p2.Y + 1);
		            }
		            else if (p1.X == p2.X)
		            {
		                g.DrawLine(p22, p1.X - 1, p1.Y, p2.X - 1, p2.Y - 1);
		                g.DrawLine(p11, p1.X + 1, p1.Y + 1, p2.X + 1, p2.Y);
		            }
		            else
		            {
		                g.DrawLine(p22, p1.X - 1, p1.Y - 1, p2.X - 1, p2.Y - 1);
		                g.DrawLine(p11, p1.X, p1.Y, p2.X, p2.Y);
		            }
		        }
		    }
		}
		
		public static void DrawDateTimeToolTip(Graphics g, Point pPnt, RectangleF rect, int cricleR, Color clr1, Color clr2, DateTime dt)
		{
			DrawDateTimeToolTip(g, pPnt, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height), cricleR, clr1, clr2, dt);
		}
		
		/// <summary>
		/// Balloon like DrawToolTip, with the same left tail, fill, outline and smoothing handling.
		/// It has no icon bands and a different right tail.
		/// </summary>
		public static void DrawDateTimeToolTip(Graphics g, Point pPnt, Rectangle rect, int cricleR, Color clr1, Color clr2, DateTime dt)
		{
			Point[] Pnt = new Point[12];
			int deltaTila = 6;
			if (rect.Height < 40)
			{
				deltaTila = 4;
			}
			int i = 0;
			Pnt[i++] = new Point(rect.Left, rect.Bottom - cricleR);
			if (pPnt.X < rect.X)
			{
				int deltaY = pPnt.Y; // Setting base point
				if (rect.Height > 80)
				{
					if (deltaY < rect.Top + 15)
					{
						deltaY = rect.Top + 35;
					}
					if (deltaY > rect.Bottom - 15)
					{
						deltaY = rect.Bottom - 35;
					}
				}
				else if (rect.Height > 30)
				{
					if (deltaY < rect.Top + 15)
					{
						deltaY = rect.Top + 25;
					}
					if (deltaY > rect.Bottom - 15)
					{
						deltaY = rect.Bottom - 25;
					}
				}
				else
				{
					deltaY = rect.Top + rect.Height / 2;
				}
				if (deltaY - deltaTila * 3 < rect.Top ||
				    deltaY + deltaTila * 3 > rect.Bottom)
				{
					deltaY = rect.Top + rect.Height / 2;
				}
				Pnt[i++] = new Point(rect.Left, deltaY + deltaTila);
				Pnt[i++] = new Point(pPnt.X, pPnt.Y);
				Pnt[i++] = new Point(rect.Left, deltaY - deltaTila);
			}
            Pnt[i++] = new Point(rect.Left, rect.Top + cricleR);
			Pnt[i++] = new Point(rect.Left + cricleR, rect.Top);
			Pnt[i++] = new Point(rect.Right - cricleR, rect.Top);
			Pnt[i++] = new Point(rect.Right, rect.Top + cricleR);
			
			// The right tail's base is not placed around pPnt.Y. It runs from deltaTila below the
			// top to deltaTila above the bottom, so the wedge narrows from almost the full right
			// edge to pPnt.
			if (pPnt.X > rect.Right)
			{
				Pnt[i++] = new Point(rect.Right, rect.Top + deltaTila);
				Pnt[i++] = new Point(pPnt.X, pPnt.Y);
				Pnt[i++] = new Point(rect.Right, rect.Bottom - deltaTila);
			}
			Pnt[i++] = new Point(rect.Right, rect.Bottom - cricleR);
			Pnt[i++] = new Point(rect.Right - cricleR, rect.Bottom);
			Pnt[i++] = new Point(rect.Left + cricleR, rect.Bottom);
			Pnt[i++] = new Point(rect.Left, rect.Bottom - cricleR);
			for (; i < Pnt.Length; i++)
            {
                Pnt[i] = Pnt[i-1];
            }
			
			Point[] Pnt1 = new Point[Pnt.Length - 1];
			Point[] Pnt2 = new Point[Pnt.Length - 1];
			
			for (int j = 0; j < Pnt.Length-1; j++)
			{
				Pnt1[j].X = Pnt[j].X + 1;
				if (Pnt[j].Y < rect.Bottom)
				{
					Pnt1[j].Y = Pnt[j].Y + 1;
				}
				else
				{
					Pnt1[j].Y = Pnt[j].Y;
				}
				Pnt2[j].X = Pnt[j].X - 1;
				Pnt2[j].Y = Pnt[j].Y - 1;
			}
			
			if (clr1 == clr2)
			{
				using (Brush myDrawLinearGradientBrush = new SolidBrush(clr1))
				{
					g.FillPolygon(myDrawLinearGradientBrush, Pnt);
				}
			}
			else
			{
				using (LinearGradientBrush myDrawLinearGradientBrush = new LinearGradientBrush(new Rectangle(0, rect.Y, 1, rect.Height), clr1, clr2, LinearGradientMode.Vertical))
				{
					g.FillPolygon(myDrawLinearGradientBrush, Pnt);
				}
			}
			
			SmoothingMode temp = g.SmoothingMode;
			if (clr1 != clr2)
			    g.SmoothingMode = SmoothingMode.HighQuality;
			
			using (Pen gBRu = new Pen(SystemColors.ControlDark))
			{
				using (Pen gBRu1 = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
				{
				    using (Pen gBRu2 = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
				    {
						g.DrawPolygon(gBRu, Pnt);
						g.DrawLines(gBRu2, Pnt2);
						g.DrawLines(gBRu1, Pnt1);
    				}
   				}
			}
			if (clr1 != clr2)
			    g.SmoothingMode = temp;
			
			Pnt1 = null;
			Pnt2 = null;
			Pnt = null;
		}

	}
}
