/*
 * Converts a wind angle in degrees into a compass point, using a 17-entry table in which each
 * entry joins an abbreviation and a name with '|'. The three methods share one index formula. They
 * differ only in returning the whole entry, the part before the bar, or the part after it.
 */
using System;

namespace CRM.Integracao.OpenWeather.Utils
{
    public class WindUtil
    {
        /// <summary>
        /// Built once, when the type initializes, from the TZ text methods. North appears at both
        /// ends so that angles rounding up toward 360 land on it: 350 / 22.5 = 15.56, which rounds
        /// to 16, north.
        /// </summary>
        private static readonly string[] DIRECTIONS = new[] {
             $"{Drarator.Commom.TZ.TXT_DIRECAO_NORTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_NORTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_NORTENORDESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_NORTENORDESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_NORDESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_NORDESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_ESTENORDESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_ESTENORDESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_LESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_LESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_ESTESUDESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_ESTESUDESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_SUDESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_SUDESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_SULSUDESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_SULSUDESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_SUL_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_SUL()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_SULSUDOESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_SULSUDOESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_SUDOESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_SUDOESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_OESTESUDOESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_OESTESUDOESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_OESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_OESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_OESTENOROESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_OESTENOROESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_NOROESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_NOROESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_NORTENOROESTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_NORTENOROESTE()}",
             $"{Drarator.Commom.TZ.TXT_DIRECAO_NORTE_SIGLA()}|{Drarator.Commom.TZ.TXT_DIRECAO_NORTE()}"
        };

        public static string GetWindDirection(int Deg)
        {
            // Math.Round defaults to banker's rounding, so exact boundaries go to the even sector:
            // 11.25° gives 0.5, which rounds to 0 (north), and 33.75° gives 1.5, which rounds to
            // 2. Indices stay within the table for angles from 0 to 360.
            return DIRECTIONS[(int)Math.Round(Deg / 22.5)];
        }

        public static string GetWindDirectionCardinal(int Deg)
        {
            return DIRECTIONS[(int)Math.Round(Deg / 22.5)].Split('|')[0];
        }

        public static string GetWindDirectionDescription(int Deg)
        {
            return DIRECTIONS[(int)Math.Round(Deg / 22.5)].Split('|')[1];
        }
    }
}
