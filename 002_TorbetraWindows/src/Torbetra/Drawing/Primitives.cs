/*
 * Static GDI+ helpers draw beveled shapes: rectangles with cut corners, filled or as a border
 * only, tooltip balloons with a pointer notch, and sunken rectangles and lines. Each RectangleF
 * overload truncates to an integer Rectangle and forwards. The polygon methods share one pattern.
 * They build a vertex list and fill it with a solid brush or a vertical gradient. They then
 * outline it with a dark pen and trace a translucent light copy shifted up-left and a translucent
 * dark copy shifted down-right, which gives the bevel. The arrow images used for scroll buttons
 * live in static fields and are shared by every call.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Torbetra.Drawing
{
  /// <summary>Класс, хранящий методы отрисовки фигур.</summary>
  public class Primitives
  {
    /// <summary>Рисует скруглённый прямоугольник.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="rect">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Верхний цвет прямоугольника.</param>
    /// <param name="color2">Нижний цвет прямоугольника.</param>
    /// <remarks>Для однотонного прямоугольника параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawRectRound(Graphics gr, RectangleF rect, int edges, Color color1, Color color2)
    {
      // The (int) casts truncate toward zero, so X 2.7 becomes 2 and Width 10.9 becomes 10.
      DrawRectRound(gr, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height),
        edges, color1, color2);
    }
    /// <summary>Рисует скруглённый прямоугольник.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="recBounds">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Верхний цвет прямоугольника.</param>
    /// <param name="color2">Нижний цвет прямоугольника.</param>
    /// <remarks>Для однотонного прямоугольника параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawRectRound(Graphics gr, Rectangle recBounds, int edges, Color color1, Color color2)
    {
      // The corners are straight diagonals `edges` pixels long, not arcs. The nine points run from
      // bottom-left up, across the top and down, and the last repeats the first to close the path.
      // Example: (0,0,100,50) with edges 5 gives
      // (0,45),(0,5),(5,0),(95,0),(100,5),(100,45),(95,50),(5,50),(0,45).
      Point[] pts = new Point[9];
      pts[0] = new Point(recBounds.Left, recBounds.Bottom - edges);
      pts[1] = new Point(recBounds.Left, recBounds.Top + edges);
      pts[2] = new Point(recBounds.Left + edges, recBounds.Top);
      pts[3] = new Point(recBounds.Right - edges, recBounds.Top);
      pts[4] = new Point(recBounds.Right, recBounds.Top + edges);
      pts[5] = new Point(recBounds.Right, recBounds.Bottom - edges);
      pts[6] = new Point(recBounds.Right - edges, recBounds.Bottom);
      pts[7] = new Point(recBounds.Left + edges, recBounds.Bottom);
      pts[8] = new Point(recBounds.Left, recBounds.Bottom - edges);

      // The offset copies keep only the first eight points and drop the closing duplicate, so
      // their DrawLines paths end at pts[7]. The bottom-left diagonal back to pts[0] therefore
      // gets no bevel line.
      Point[] pts2 = new Point[pts.Length - 1];
      Point[] pts3 = new Point[pts.Length - 1];
      for (int i = 0; i < pts.Length - 1; i++)
      {
        // pts2 moves each point one pixel right and one down, except that points already on the
        // bottom edge keep their Y. pts3 moves every point one pixel left and one up. With edges
        // 0, pts[0] and pts[5] also lie on Bottom and keep their Y.
        pts2[i].X = pts[i].X + 1; if (pts[i].Y < recBounds.Bottom) pts2[i].Y = pts[i].Y + 1; else pts2[i].Y = pts[i].Y;
        pts3[i].X = pts[i].X - 1; pts3[i].Y = pts[i].Y - 1;
      }

      // Color equality also compares the named or known-colour identity, so Color.Red and an
      // ARGB-built red take the gradient branch, which still paints a single tone.
      if (color1 == color2)
      {
        using (Brush br = new SolidBrush(color1))
        {
          gr.FillPolygon(br, pts);
        }
      }
      else
      {
        // In Vertical mode the colour changes only along Y, so the 1-pixel width and X of 0 do not
        // matter. color1 sits at Top and color2 at Bottom. A zero Height makes the
        // LinearGradientBrush constructor throw.
        using (LinearGradientBrush br = new LinearGradientBrush(new Rectangle(0, recBounds.Y, 1, recBounds.Height), color1, color2,
          LinearGradientMode.Vertical))
          gr.FillPolygon(br, pts);
      }

      // подготовка перьев
      using (Pen penPoly = new Pen(SystemColors.ControlDark))
      using (Pen penW = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
      using (Pen penL = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
      {
        // рисование обводки прямоугольника
        gr.DrawPolygon(penPoly, pts);
        // Drawn after the solid outline, so the translucent lines lie over its neighbouring
        // pixels: the light line runs up-left of the outline and the dark line down-right.
        gr.DrawLines(penL, pts3);
        gr.DrawLines(penW, pts2);
      }

      pts2 = null;
      pts3 = null;
      pts = null;
    }

    /// <summary>Рисует обводку скруглённого прямоугольника.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="rect">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    public static void DrawRectRoundBorders(Graphics gr, RectangleF rect, int edges)
    {
      // The casts truncate as in the filled overload.
      DrawRectRoundBorders(gr, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height),
        edges);
    }
    /// <summary>Рисует обводку скруглённого прямоугольника.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="recBounds">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    public static void DrawRectRoundBorders(Graphics gr, Rectangle recBounds, int edges)
    {
      // The vertex and offset layout matches DrawRectRound, including the missing bevel on the
      // closing diagonal. The interior is left unpainted.
      Point[] pts = new Point[9];
      pts[0] = new Point(recBounds.Left, recBounds.Bottom - edges);
      pts[1] = new Point(recBounds.Left, recBounds.Top + edges);
      pts[2] = new Point(recBounds.Left + edges, recBounds.Top);
      pts[3] = new Point(recBounds.Right - edges, recBounds.Top);
      pts[4] = new Point(recBounds.Right, recBounds.Top + edges);
      pts[5] = new Point(recBounds.Right, recBounds.Bottom - edges);
      pts[6] = new Point(recBounds.Right - edges, recBounds.Bottom);
      pts[7] = new Point(recBounds.Left + edges, recBounds.Bottom);
      pts[8] = new Point(recBounds.Left, recBounds.Bottom - edges);

      Point[] pts2 = new Point[pts.Length - 1];
      Point[] pts3 = new Point[pts.Length - 1];
      for (int i = 0; i < pts.Length - 1; i++)
      {
        pts2[i].X = pts[i].X + 1; if (pts[i].Y < recBounds.Bottom) pts2[i].Y = pts[i].Y + 1; else pts2[i].Y = pts[i].Y;
        pts3[i].X = pts[i].X - 1; pts3[i].Y = pts[i].Y - 1;
      }

      // подготовка перьев
      using (Pen penPoly = new Pen(SystemColors.ControlDark))
      using (Pen penW = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
      using (Pen penL = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
      {
        // рисование обводки прямоугольника
        gr.DrawPolygon(penPoly, pts);
        gr.DrawLines(penL, pts3);
        gr.DrawLines(penW, pts2);
      }

      pts2 = null;
      pts3 = null;
      pts = null;
    }

    // ToolTip

    /// <summary>Рисует подсказку.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="point">Точка, куда указывает подсказка.</param>
    /// <param name="rect">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Цвет подсказки.</param>
    /// <param name="color2">Цвет подсказки.</param>
    /// <remarks>Для однотонной подсказки параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawToolTip(Graphics gr, Point point, RectangleF rect, int edges, Color color1, Color color2)
    {
      // Forwards with truncated bounds and no scroll buttons.
      DrawToolTip(gr, point, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height),
        edges, color1, color2);
    }
    /// <summary>Рисует подсказку.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="point">Точка, куда указывает подсказка.</param>
    /// <param name="rect">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Цвет подсказки.</param>
    /// <param name="color2">Цвет подсказки.</param>
    /// <param name="button_up">Рисовать кнопку прокрутки вверх.</param>
    /// <param name="button_down">Рисовать кнопку прокрутки вниз.</param>
    /// <remarks>Для однотонной подсказки параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawToolTip(Graphics gr, Point point, RectangleF rect, int edges,
      Color color1, Color color2, bool button_up, bool button_down)
    {
      // Forwards with truncated bounds.
      DrawToolTip(gr, point, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height),
        edges, color1, color2, button_up, button_down);
    }
    /// <summary>Рисует подсказку.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="point">Точка, куда указывает подсказка.</param>
    /// <param name="recBounds">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Цвет подсказки.</param>
    /// <param name="color2">Цвет подсказки.</param>
    /// <remarks>Для однотонной подсказки параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawToolTip(Graphics gr, Point point, Rectangle recBounds, int edges, Color color1, Color color2)
    {
      // Draws the balloon with neither scroll button.
      DrawToolTip(gr, point, recBounds, edges, color1, color2, false, false);
    }
    /// <summary>
    /// Read once when the class initialises and reused by every call that draws a scroll button.
    /// </summary>
    static Image im1 = TorbetraBaseResources.MoreUp;
    static Image im2 = TorbetraBaseResources.MoreDown;
    /// <summary>Рисует подсказку.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="point">Точка, куда указывает подсказка.</param>
    /// <param name="recBounds">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Цвет подсказки.</param>
    /// <param name="color2">Цвет подсказки.</param>
    /// <param name="button_up">Рисовать кнопку прокрутки вверх.</param>
    /// <param name="button_down">Рисовать кнопку прокрутки вниз.</param>
    /// <remarks>Для однотонной подсказки параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawToolTip(Graphics gr, Point point, Rectangle recBounds,
      int edges, Color color1, Color color2, bool button_up, bool button_down)
    {
      // Twelve slots fit the outline with one pointer: 1 + 3 + 4 + 4. With no pointer only 9 are
      // written, and the loop further down pads the rest.
      Point[] pts = new Point[12];
      // Half the length of the pointer's base along the side: 6 pixels, or 4 for boxes shorter
      // than 40.
      int centurySet = 6;
      if (recBounds.Height < 40)
      {
        centurySet = 4;
      }
      int id2 = 0;
      pts[id2++] = new Point(recBounds.Left, recBounds.Bottom - edges);
      // The left pointer is drawn only when the target lies strictly left of the box. A target
      // inside the box or straight above or below it gets no pointer.
      if (point.X < recBounds.X)
      {
        int Y;
        Y = point.Y;
        // The base centre starts at point.Y. If it lies within 15 px of the top or bottom, it is
        // moved 35 px inside for boxes taller than 80, or 25 px inside for heights 31 to 80. Boxes
        // of 30 or less centre it. Example: Top 0, Height 100, point.Y 5 gives Y 35, and point.Y
        // 50 keeps 50.
        if (recBounds.Height > 80)
        {
          if (Y < recBounds.Top + 15)
            Y = recBounds.Top + 35;
          if (Y > recBounds.Bottom - 15)
            Y = recBounds.Bottom - 35;
        }
        else if (recBounds.Height > 30)
        {
          if (Y < recBounds.Top + 15)
            Y = recBounds.Top + 25;
          if (Y > recBounds.Bottom - 15)
            Y = recBounds.Bottom - 25;
        }
        else
          Y = recBounds.Top + recBounds.Height / 2;
        // Last guard: the base centre needs three half-widths of room from each edge, or it is
        // centred. Example: Top 0, Height 35, centurySet 6, point.Y 20. The 15 px tests leave 20,
        // but 20+18 > 35, so Y becomes 17.
        if ((Y - centurySet * 3 < recBounds.Top) || (Y + centurySet * 3 > recBounds.Bottom))
          Y = recBounds.Top + recBounds.Height / 2;
        // The outline climbs the left side here, so the notch runs from the lower base point to
        // the tip and then to the upper base point.
        pts[id2++] = new Point(recBounds.Left, Y + centurySet);
        pts[id2++] = new Point(point.X, point.Y);
        pts[id2++] = new Point(recBounds.Left, Y - centurySet);
      }
      pts[id2++] = new Point(recBounds.Left, recBounds.Top + edges);
      pts[id2++] = new Point(recBounds.Left + edges, recBounds.Top);
      pts[id2++] = new Point(recBounds.Right - edges, recBounds.Top);
      pts[id2++] = new Point(recBounds.Right, recBounds.Top + edges);
      // The right pointer uses the same clamping. The outline descends this side, so the upper
      // base point comes first.
      if (point.X > recBounds.Right)
      {
        int Y;
        Y = point.Y;
        if (recBounds.Height > 80)
        {
          if (Y < recBounds.Top + 15)
            Y = recBounds.Top + 35;
          if (Y > recBounds.Bottom - 15)
            Y = recBounds.Bottom - 35;
        }
        else if (recBounds.Height > 30)
        {
          if (Y < recBounds.Top + 15)
            Y = recBounds.Top + 25;
          if (Y > recBounds.Bottom - 15)
            Y = recBounds.Bottom - 25;
        }
        else
          Y = recBounds.Top + recBounds.Height / 2;
        if ((Y - centurySet * 3 < recBounds.Top) || (Y + centurySet * 3 > recBounds.Bottom))
          Y = recBounds.Top + recBounds.Height / 2;
        pts[id2++] = new Point(recBounds.Right, Y - centurySet);
        pts[id2++] = new Point(point.X, point.Y);
        pts[id2++] = new Point(recBounds.Right, Y + centurySet);
      }
      pts[id2++] = new Point(recBounds.Right, recBounds.Bottom - edges);
      pts[id2++] = new Point(recBounds.Right - edges, recBounds.Bottom);
      pts[id2++] = new Point(recBounds.Left + edges, recBounds.Bottom);
      pts[id2++] = new Point(recBounds.Left, recBounds.Bottom - edges);
      // Duplicates of the closing point fill the unused slots, so the array always holds 12
      // entries, and zero-length segments draw nothing. With a pointer, id2 is already 12 and the
      // loop is skipped.
      for (; id2 < pts.Length; id2++)
      {
        pts[id2] = pts[id2 - 1];
      }

      // The eleven-entry copies drop only pts[11]. With no pointer that slot is padding, and
      // pts[8] is kept, so the bevel closes the last diagonal. With a pointer, pts[11] is the
      // closing point, and the bottom-left diagonal gets no bevel.
      Point[] pts2 = new Point[pts.Length - 1];
      Point[] pts3 = new Point[pts.Length - 1];
      for (int i = 0; i < pts.Length - 1; i++)
      {
        pts2[i].X = pts[i].X + 1; if (pts[i].Y < recBounds.Bottom) pts2[i].Y = pts[i].Y + 1; else pts2[i].Y = pts[i].Y;
        pts3[i].X = pts[i].X - 1; pts3[i].Y = pts[i].Y - 1;
      }

      if (color1 == color2)
      {
        using (Brush br = new SolidBrush(color1))
        {
          gr.FillPolygon(br, pts);
        }
      }
      else
      {
        using (LinearGradientBrush br = new LinearGradientBrush(new Rectangle(0, recBounds.Y, 1, recBounds.Height), color1, color2,
          LinearGradientMode.Vertical))
          gr.FillPolygon(br, pts);
      }

      #region прямухольник с загругленными краями
      // Anti-aliasing is switched on only for the outline of gradient balloons. The fill was
      // already drawn in the caller's mode, and the saved mode is restored below so the caller's
      // Graphics stays as it was.
      SmoothingMode sm = gr.SmoothingMode;
      if (color1 != color2)
        gr.SmoothingMode = SmoothingMode.HighQuality;

      // подготовка перьев
      using (Pen penPoly = new Pen(SystemColors.ControlDark))
      using (Pen penW = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
      using (Pen penL = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
      {
        // рисование обводки прямоугольника
        gr.DrawPolygon(penPoly, pts);
        gr.DrawLines(penL, pts3);
        gr.DrawLines(penW, pts2);
      }

      if (color1 != color2)
        gr.SmoothingMode = sm;

      pts2 = null;
      pts3 = null;
      pts = null;

      // The buttons are drawn after the balloon, so they cover it. Each is a 16-pixel strip with
      // the colours swapped, so it shades the opposite way. Its arrow image sits 6 px from the
      // left edge.
      if (button_up)
      {
        DrawRectRound(gr, new Rectangle(recBounds.Left, recBounds.Top, recBounds.Width, 16), edges, color2, color1);
        gr.DrawImage(im1, recBounds.Left + 6, recBounds.Top, im1.Width, im1.Height);
      }
      if (button_down)
      {
        DrawRectRound(gr, new Rectangle(recBounds.Left, recBounds.Bottom - 16, recBounds.Width, 16), edges, color2, color1);
        // The down arrow is bottom-aligned one pixel above the box's bottom edge.
        gr.DrawImage(im2, recBounds.Left + 6, recBounds.Bottom - im2.Height - 1, im2.Width, im2.Height);
      }

      #endregion
    }
    /// <summary>Рисует 'прямоугольник на столе'.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="rectd">Прямоугольник.</param>
    /// <remarks>Прямоугольник смещается на 1 пиксел в каждую сторону.</remarks>
    public static void DrawRectXP(Graphics gr, Rectangle rectd)
    {
      // Insets one pixel on every side. Example: rectd (10,10,20,20) gives rect (11,11,18,18) with
      // Right and Bottom 29. The lines below then reach from x 10 to 30, where 30 is rectd.Right.
      Rectangle rect = new Rectangle(rectd.X + 1, rectd.Y + 1, rectd.Width - 2, rectd.Height - 2);
      using (Pen penm = new Pen(Color.FromArgb(179, 176, 172)))
      using (Pen penl = new Pen(Color.FromArgb(229, 226, 222)))
      using (Pen penp = new Pen(Torbetra.Windows.ColorHelper.GetDeltaColor(SystemColors.ControlDarkDark, 35)))
      {
        // Light lines run along the outer top and left and along the inner bottom and right. Dark
        // lines run along the inner top and left and the outer bottom and right. Together they
        // make the sunken look around the frame drawn last.
        gr.DrawLine(penl, rect.X - 1, rect.Y - 1, rect.Right + 1, rect.Y - 1);
        gr.DrawLine(penl, rect.X - 1, rect.Y - 1, rect.X - 1, rect.Bottom + 1);
        gr.DrawLine(penl, rect.X + 2, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
        gr.DrawLine(penl, rect.Right - 1, rect.Y + 2, rect.Right - 1, rect.Bottom - 1);

        gr.DrawLine(penm, rect.X + 1, rect.Y + 1, rect.Right, rect.Y + 1);
        gr.DrawLine(penm, rect.X + 1, rect.Y + 1, rect.X + 1, rect.Bottom - 1);
        gr.DrawLine(penm, rect.X, rect.Bottom + 1, rect.Right + 1, rect.Bottom + 1);
        gr.DrawLine(penm, rect.Right + 1, rect.Y, rect.Right + 1, rect.Bottom + 1);

        // DrawRectangle covers Width+1 by Height+1 pixels, so this frame ends on rect.Right and
        // rect.Bottom.
        gr.DrawRectangle(penp, rect);
      }
    }
    /// <summary>Рисует 'прямоугольник на столе' с полупрозрачной обводкой.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="rectd">Прямоугольник.</param>
    /// <remarks>Прямоугольник смещается на 1 пиксел в каждую сторону.</remarks>
    public static void DrawRectXPBest(Graphics gr, Rectangle rectd)
    {
      Rectangle rect = new Rectangle(rectd.X + 1, rectd.Y + 1, rectd.Width - 2, rectd.Height - 2);
      using (Pen penp = new Pen(Torbetra.Windows.ColorHelper.GetDeltaColor(SystemColors.ControlDarkDark, 35)))
      using (Pen penpb = new Pen(SystemColors.Control, 3))
      using (Pen penW = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
      using (Pen penL = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
      {
        // The 3-pixel Control-coloured pen first paints over the band around the frame, so the
        // translucent frames that follow blend with the background colour and not with earlier
        // drawing.
        gr.DrawRectangle(penpb, rect.X, rect.Y, rect.Width, rect.Height);
        // The light frame is shifted up-left and the dark one down-right. The solid frame goes on
        // top last so neither translucent frame covers it.
        gr.DrawRectangle(penL, rect.X - 1, rect.Y - 1, rect.Width, rect.Height);
        gr.DrawRectangle(penW, rect.X + 1, rect.Y + 1, rect.Width, rect.Height);

        gr.DrawRectangle(penp, rect);
      }
    }
    /// <summary>Рисует линию.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="p1">Начало линии.</param>
    /// <param name="p2">Конец линии.</param>
    public static void DrawLineXP(Graphics gr, Point p1, Point p2)
    {
      using (Pen Blactm = new Pen(Color.FromArgb(179, 176, 172)))
      using (Pen BlactLight = new Pen(Color.FromArgb(229, 226, 222)))
      {
        // Horizontal and vertical lines get only the two offset lines and are never drawn at the
        // given position. Example: (0,10) to (50,10) draws light from (0,9) to (49,9) and dark
        // from (1,11) to (50,11).
        if (p1.Y == p2.Y)
        {
          gr.DrawLine(BlactLight, p1.X, p1.Y - 1, p2.X - 1, p2.Y - 1);
          gr.DrawLine(Blactm, p1.X + 1, p1.Y + 1, p2.X, p2.Y + 1);
        }
        else if (p1.X == p2.X)
        {
          gr.DrawLine(BlactLight, p1.X - 1, p1.Y, p2.X - 1, p2.Y - 1);
          gr.DrawLine(Blactm, p1.X + 1, p1.Y + 1, p2.X + 1, p2.Y);
        }
        else
        {
          // A sloped line gets a light copy shifted up-left and the dark line at the given
          // position.
          gr.DrawLine(BlactLight, p1.X - 1, p1.Y - 1, p2.X - 1, p2.Y - 1);
          gr.DrawLine(Blactm, p1.X, p1.Y, p2.X, p2.Y);
        }
      }
    }
    /// <summary>Рисует линию полупрозрачными перьями.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="p1">Начало линии.</param>
    /// <param name="p2">Конец линии.</param>
    public static void DrawLineXPBest(Graphics gr, Point p1, Point p2)
    {
      // Same geometry as DrawLineXP, but the pens have alpha 100, so the lines blend with what
      // lies beneath.
      using (Pen penW = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
      using (Pen penL = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
      {
        if (p1.Y == p2.Y)
        {
          gr.DrawLine(penL, p1.X, p1.Y - 1, p2.X - 1, p2.Y - 1);
          gr.DrawLine(penW, p1.X + 1, p1.Y + 1, p2.X, p2.Y + 1);
        }
        else if (p1.X == p2.X)
        {
          gr.DrawLine(penL, p1.X - 1, p1.Y, p2.X - 1, p2.Y - 1);
          gr.DrawLine(penW, p1.X + 1, p1.Y + 1, p2.X + 1, p2.Y);
        }
        else
        {
          gr.DrawLine(penL, p1.X - 1, p1.Y - 1, p2.X - 1, p2.Y - 1);
          gr.DrawLine(penW, p1.X, p1.Y, p2.X, p2.Y);
        }
      }
    }

    /// <summary>Рисует подсказку.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="point">Точка, куда указывает подсказка.</param>
    /// <param name="rect">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Цвет подсказки.</param>
    /// <param name="color2">Цвет подсказки.</param>
    /// <param name="time">Время.</param>
    /// <remarks>Для однотонной подсказки параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawDateTimeToolTip(Graphics gr, Point point, RectangleF rect, int edges,
      Color color1, Color color2, DateTime time)
    {
      // Forwards with truncated bounds.
      DrawDateTimeToolTip(gr, point, new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height),
        edges, color1, color2, time);
    }
    /// <summary>Рисует подсказку.</summary>
    /// <param name="gr">Поверхность рисования.</param>
    /// <param name="point">Точка, куда указывает подсказка.</param>
    /// <param name="recBounds">Прямоугольник.</param>
    /// <param name="edges">Ширина углов.</param>
    /// <param name="color1">Цвет подсказки.</param>
    /// <param name="color2">Цвет подсказки.</param>
    /// <param name="time">Время.</param>
    /// <remarks>Для однотонной подсказки параметры color1 и color2 должны быть равны.</remarks>
    public static void DrawDateTimeToolTip(Graphics gr, Point point, Rectangle recBounds,
      int edges, Color color1, Color color2, DateTime time)
    {
      // The outline, left pointer, offsets and fill match DrawToolTip. There are no scroll
      // buttons, and the right pointer is built differently.
      Point[] pts = new Point[12];
      int centurySet = 6;
      if (recBounds.Height < 40)
      {
        centurySet = 4;
      }
      int id2 = 0;
      pts[id2++] = new Point(recBounds.Left, recBounds.Bottom - edges);
      if (point.X < recBounds.X)
      {
        int Y;
        Y = point.Y;
        if (recBounds.Height > 80)
        {
          if (Y < recBounds.Top + 15)
            Y = recBounds.Top + 35;
          if (Y > recBounds.Bottom - 15)
            Y = recBounds.Bottom - 35;
        }
        else if (recBounds.Height > 30)
        {
          if (Y < recBounds.Top + 15)
            Y = recBounds.Top + 25;
          if (Y > recBounds.Bottom - 15)
            Y = recBounds.Bottom - 25;
        }
        else
          Y = recBounds.Top + recBounds.Height / 2;
        if ((Y - centurySet * 3 < recBounds.Top) || (Y + centurySet * 3 > recBounds.Bottom))
          Y = recBounds.Top + recBounds.Height / 2;
        pts[id2++] = new Point(recBounds.Left, Y + centurySet);
        pts[id2++] = new Point(point.X, point.Y);
        pts[id2++] = new Point(recBounds.Left, Y - centurySet);
      }
      pts[id2++] = new Point(recBounds.Left, recBounds.Top + edges);
      pts[id2++] = new Point(recBounds.Left + edges, recBounds.Top);
      pts[id2++] = new Point(recBounds.Right - edges, recBounds.Top);
      pts[id2++] = new Point(recBounds.Right, recBounds.Top + edges);
      if (point.X > recBounds.Right)
      {
        // The right pointer's base spans the whole side, from Top+centurySet to Bottom-centurySet,
        // and is not clamped around point.Y. Example: Top 0, Height 30, centurySet 4 gives a base
        // from y 4 to y 26 and the tip at the target.
        pts[id2++] = new Point(recBounds.Right, recBounds.Top + centurySet);
        pts[id2++] = new Point(point.X, point.Y);
        pts[id2++] = new Point(recBounds.Right, recBounds.Bottom - centurySet);
      }
      pts[id2++] = new Point(recBounds.Right, recBounds.Bottom - edges);
      pts[id2++] = new Point(recBounds.Right - edges, recBounds.Bottom);
      pts[id2++] = new Point(recBounds.Left + edges, recBounds.Bottom);
      pts[id2++] = new Point(recBounds.Left, recBounds.Bottom - edges);
      // Pads to 12 points as in DrawToolTip, and the eleven-entry offset copies below have the
      // same effect on the closing diagonal.
      for (; id2 < pts.Length; id2++)
      {
        pts[id2] = pts[id2 - 1];
      }

      Point[] pts2 = new Point[pts.Length - 1];
      Point[] pts3 = new Point[pts.Length - 1];
      for (int i = 0; i < pts.Length - 1; i++)
      {
        pts2[i].X = pts[i].X + 1; if (pts[i].Y < recBounds.Bottom) pts2[i].Y = pts[i].Y + 1; else pts2[i].Y = pts[i].Y;
        pts3[i].X = pts[i].X - 1; pts3[i].Y = pts[i].Y - 1;
      }

      if (color1 == color2)
      {
        using (Brush br = new SolidBrush(color1))
        {
          gr.FillPolygon(br, pts);
        }
      }
      else
      {
        using (LinearGradientBrush br = new LinearGradientBrush(new Rectangle(0, recBounds.Y, 1, recBounds.Height), color1, color2,
          LinearGradientMode.Vertical))
          gr.FillPolygon(br, pts);
      }

      #region прямухольник с загругленными краями
      // As in DrawToolTip, high-quality smoothing applies only to gradient outlines, and the
      // caller's mode is restored afterwards.
      SmoothingMode sm = gr.SmoothingMode;
      if (color1 != color2)
        gr.SmoothingMode = SmoothingMode.HighQuality;

      // подготовка перьев
      using (Pen penPoly = new Pen(SystemColors.ControlDark))
      using (Pen penW = new Pen(Color.FromArgb(100, SystemColors.ControlDark)))
      using (Pen penL = new Pen(Color.FromArgb(100, SystemColors.ControlLightLight)))
      {
        // рисование обводки прямоугольника
        gr.DrawPolygon(penPoly, pts);
        gr.DrawLines(penL, pts3);
        gr.DrawLines(penW, pts2);
      }

      if (color1 != color2)
        gr.SmoothingMode = sm;

      pts2 = null;
      pts3 = null;
      pts = null;
      #endregion
    }
  }
}
