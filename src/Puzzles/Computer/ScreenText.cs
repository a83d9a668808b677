/*
 * Holds a fixed grid of characters, each with its own color, that callers draw into and then
 * serialize as Unity rich text. Cells are indexed [row, column], and drawing overwrites cells in
 * place. Nothing is clipped, so every call must stay inside the width and height or the array
 * access throws. ToString walks the rows top to bottom and emits a new color tag only where the
 * color changes.
 */
using System.Text;
using UnityEngine;

namespace Puzzles.Computer
{
    public class ScreenText
    {
        private readonly int _width;
        private readonly int _height;

        private ScreenChar[,] _text;

        private static readonly char[,] RectCharactersDouble = { { '╔', '═', '╗' }, { '║', ' ', '║' }, { '╚', '═', '╝' } };
        private static readonly char[,] RectCharactersSimple = { { '┌', '─', '┐' }, { '│', ' ', '│' }, { '└', '─', '┘' } };

        public ScreenText(int width = 40, int height = 21)
        {
            _width = width;
            _height = height;
            Clear();
        }

        public void Clear()
        {
            // Allocates a fresh array rather than reusing one; every cell becomes a white space.
            _text = new ScreenChar[_height, _width];
            for (var i = 0; i < _height; i++)
            for (var j = 0; j < _width; j++)
            {
                // ScreenChar is a struct; writing through _text[i, j] changes the array element in
                // place, which is why every draw method sets fields this way.
                _text[i, j] = new ScreenChar();
                _text[i, j].color = Color.white;
                _text[i, j].character = ' ';
            }
        }

        public void DrawRectangle(RectInt rect, bool simple = false)
        {
            DrawRectangle(rect, Color.white, simple);
        }

        /// <summary>
        /// Each position maps to a 3×3 template: 0 on the first edge, 2 on the last, 1 otherwise.
        /// Interior cells map to ' ' and are skipped, so only the outline is drawn and existing
        /// contents stay. In a width-1 rect the first test wins, so the left column is used.
        /// </summary>
        public void DrawRectangle(RectInt rect, Color color, bool simple = false)
        {
            foreach (var position in rect.allPositionsWithin)
            {
                var relativePos = position - rect.min;

                var x = 1;
                var y = 1;
                if (relativePos.x == 0) x = 0;
                else if (relativePos.x == rect.width - 1) x = 2;

                if (relativePos.y == 0) y = 0;
                else if (relativePos.y == rect.height - 1) y = 2;

                var character = simple ? RectCharactersSimple[y, x] : RectCharactersDouble[y, x];

                if (character == ' ') continue;

                _text[position.y, position.x].color = color;
                _text[position.y, position.x].character = character;
            }
        }

        public void FillRectangle(RectInt rect, char character)
        {
            FillRectangle(rect, character, Color.white);
        }

        public void FillRectangle(RectInt rect, char character, Color color)
        {
            for (var x = 0; x < rect.width; x++)
            for (var y = 0; y < rect.height; y++)
            {
                _text[y + rect.y, x + rect.x].color = color;
                _text[y + rect.y, x + rect.x].character = character;
            }
        }

        public void DrawText(Vector2Int pos, string text)
        {
            DrawText(pos, text, Color.white);
        }

        /// <summary>
        /// A '\n' returns to pos.x on the next row; there is no wrapping, so over-long lines run
        /// past the grid.
        /// </summary>
        public void DrawText(Vector2Int pos, string text, Color color)
        {
            // !!! WATCH OUT FOR \r!
            text = text.Replace("\r", "");

            var x = pos.x;
            var y = pos.y;

            for (var i = 0; i < text.Length; i++)
            {
                var character = text[i];
                if (character == '\n')
                {
                    x = pos.x;
                    y++;
                }
                else
                {
                    _text[y, x].color = color;
                    _text[y, x].character = character;
                    x++;
                }
            }
        }
        
        public override string ToString()
        {
            // The capacity ignores tag lengths and is only a starting size.
            var builder = new StringBuilder((_width + 1) * _height);
            builder.Append("<color=#FFFFFF>");
            var lastTimeColor = Color.white;

            for (var y = 0; y < _height; y++)
            {
                for (var x = 0; x < _width; x++)
                {
                    // Color.Equals compares all four channels, but the tag carries only RGB, so an
                    // alpha-only change starts a new tag that looks the same.
                    if (!lastTimeColor.Equals(_text[y, x].color))
                    {
                        builder.Append("</color>" +
                                       $"<color=#{ColorUtility.ToHtmlStringRGB(_text[y, x].color)}>");
                        lastTimeColor = _text[y, x].color;
                    }

                    builder.Append(_text[y, x].character);
                }

                builder.Append('\n');
            }

            builder.Append("</color>");

            return builder.ToString();
        }

        private struct ScreenChar
        {
            public Color color;
            public char character;
        }
    }
}
