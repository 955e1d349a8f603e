using System.Security.Cryptography;
using System.Text;

namespace ZenbeRio.Generic
{
    /// <summary>
    /// Sign-in captcha: a random code kept in the session and drawn as an SVG picture
    /// (System.Drawing does not run on Linux).
    /// </summary>
    public static class Captcha
    {
        public const string SessionKey = "CaptchaCode";
        private const string Letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public static string NewImage(ISession session)
        {
            var code = new string(Enumerable.Range(0, 5).Select(_ => Letters[RandomNumberGenerator.GetInt32(Letters.Length)]).ToArray());
            session.SetString(SessionKey, code);

            var svg = new StringBuilder("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"150\" height=\"50\"><rect width=\"150\" height=\"50\" fill=\"#eef\"/>");
            for (int i = 0; i < 6; i++)
                svg.Append($"<line x1=\"{RandomNumberGenerator.GetInt32(150)}\" y1=\"{RandomNumberGenerator.GetInt32(50)}\" x2=\"{RandomNumberGenerator.GetInt32(150)}\" y2=\"{RandomNumberGenerator.GetInt32(50)}\" stroke=\"#99a\"/>");
            for (int i = 0; i < code.Length; i++)
            {
                int x = 15 + i * 26, angle = RandomNumberGenerator.GetInt32(-25, 26);
                svg.Append($"<text x=\"{x}\" y=\"35\" font-family=\"monospace\" font-size=\"26\" font-weight=\"bold\" fill=\"#335\" transform=\"rotate({angle} {x} 30)\">{code[i]}</text>");
            }
            return svg.Append("</svg>").ToString();
        }

        // The typed code must match the last one drawn, ignoring case; a code is good for one try.
        public static bool Check(ISession session, string? typed)
        {
            var code = session.GetString(SessionKey);
            session.Remove(SessionKey);
            return code != null && string.Equals(code, typed?.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
