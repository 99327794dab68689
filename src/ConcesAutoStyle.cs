/*
 * Draws menu pieces (a bordered panel with title, highlighted rows, separators, a corner hint and
 * free text) by issuing game draw natives in screen fractions, with rectangles placed by their
 * centre. Nothing is kept between calls, so a caller must redraw everything on each frame the menu
 * should appear.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System.Drawing;

public static class ConcesAutoStyle
{
    public static void DrawPanel(float cx, float cy, float w, float h, string title, string subtitle)
    {
        DrawRect(cx, cy, w, h, Color.FromArgb(180, 0, 0, 0));

        // contour
        float b = 0.003f;
        // Border strips are b thick and shifted inward by b/2 so they sit inside the panel; with
        // cy 0.5 and h 0.4 the top strip is centred at 0.3015.
        DrawRect(cx, cy - h / 2f + b / 2f, w, b, Color.FromArgb(200, 120, 90, 255));
        DrawRect(cx, cy + h / 2f - b / 2f, w, b, Color.FromArgb(200, 120, 90, 255));
        DrawRect(cx - w / 2f + b / 2f, cy, b, h, Color.FromArgb(200, 120, 90, 255));
        DrawRect(cx + w / 2f - b / 2f, cy, b, h, Color.FromArgb(200, 120, 90, 255));

        // titre
        DrawTextCenter(title, cx, cy - h / 2f + 0.030f, 0.65f, Color.White, true);
        // The subtitle is drawn only when non-empty, 0.035 below the title line.
        if (!string.IsNullOrEmpty(subtitle))
            DrawTextCenter(subtitle, cx, cy - h / 2f + 0.065f, 0.36f, Color.LightGray);
    }

    public static void DrawSelectableRowCentered(string text, float cx, float y, float w, float h, bool selected)
    {
        if (selected)
        {
            // y is the row's top edge, so the highlight is centred at y + h/2; the text is raised
            // 0.013 above that centre.
            DrawRect(cx, y + h / 2f, w, h, Color.FromArgb(90, 140, 90, 255));
            DrawTextLeft("> ", cx - w / 2f + 0.005f, y + h / 2f - 0.013f, 0.48f, Color.LimeGreen, true);
        }
        DrawTextCenter(text, cx, y + h / 2f - 0.013f, 0.44f, selected ? Color.White : Color.LightGray, selected);
    }

    public static void DrawSeparator(float cx, float y, float w)
    {
        DrawRect(cx, y, w, 0.0015f, Color.FromArgb(60, 255, 255, 255));
    }

    public static void DrawTextCenter(string text, float x, float y, float scale, Color col, bool bold = false)
    {
        // These settings must come before the text entry and the draw call, which consume them;
        // centring is set explicitly each time so one helper's setting does not carry into the
        // other.
        Function.Call(Hash.SET_TEXT_FONT, bold ? 4 : 0);
        Function.Call(Hash.SET_TEXT_SCALE, scale, scale);
        Function.Call(Hash.SET_TEXT_COLOUR, col.R, col.G, col.B, col.A);
        Function.Call(Hash.SET_TEXT_CENTRE, true);
        // The "STRING" entry with a player-name substring draws the text as given instead of
        // looking it up as a label.
        Function.Call(Hash._SET_TEXT_ENTRY, "STRING");
        Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
        Function.Call(Hash._DRAW_TEXT, x, y);
    }

    public static void DrawTextLeft(string text, float x, float y, float scale, Color col, bool bold = false)
    {
        Function.Call(Hash.SET_TEXT_FONT, bold ? 4 : 0);
        Function.Call(Hash.SET_TEXT_SCALE, scale, scale);
        Function.Call(Hash.SET_TEXT_COLOUR, col.R, col.G, col.B, col.A);
        Function.Call(Hash.SET_TEXT_CENTRE, false);
        Function.Call(Hash._SET_TEXT_ENTRY, "STRING");
        Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
        Function.Call(Hash._DRAW_TEXT, x, y);
    }

    public static void DrawHintTopRight(string text)
    {
        DrawRect(0.85f, 0.06f, 0.27f, 0.04f, Color.FromArgb(150, 0, 0, 0));
        DrawTextCenter(text, 0.85f, 0.048f, 0.40f, Color.White);
    }

    public static void DrawRect(float x, float y, float w, float h, Color c)
    {
        Function.Call(Hash.DRAW_RECT, x, y, w, h, c.R, c.G, c.B, c.A);
    }

    /// <summary>
    /// Takes the vertical centre first and passes it to DrawRect as y.
    /// </summary>
    public static void DrawSolid(float cy, float cx, float w, float h, Color col)
    {
        DrawRect(cx, cy, w, h, col);
    }
}
