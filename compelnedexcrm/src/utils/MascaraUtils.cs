/*
 * Reformats the digits typed into an EditText as a phone number, a month/year or a CEP, and puts
 * the cursor after the last typed digit. Each mask strips non-digits, pads the result with spaces
 * to 15 characters, slices it into groups and writes the joined text back. The static isUpdating
 * flag is shared by every instance and by all three masks. A mask sets the flag when it writes the
 * text, and the next call of any mask clears it and returns without reformatting.
 */
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Views.InputMethods;
using Android.Widget;

namespace com.pelnedex.crm.utils
{
    /**
     * Classe que aplica máscaras de telefone, CEP e mês/ano.
     *
     */

    public class MascaraUtils
    {
        /// <summary>
        /// Cursor position after formatting, indexed by the number of digits. For example, 10
        /// digits give "(11) 3333-4444" with the cursor at 14.
        /// </summary>
        int[] positioning = { 1, 2, 3, 6, 7, 8, 9, 11, 12, 13, 14, 15 };
        int[] positioningCep = { 0, 1, 2, 3, 4, 6, 7, 8, 9 };
        int[] positioningMesAno = { 0, 1, 3, 4, 5, 6, 7, 8, 9, 10 };

        static bool isUpdating;

        public void MascaraTelefone(EditText editText)
        {
            try
            {
                // Prefix length and suffix start for 10 digits. With 11 digits they change to 5
                // and 7, so "11933334444" becomes "(11) 93333-4444".
                int replace = 4;
                int replace1 = 6;

                string text = Regex.Replace(editText.Text.Trim(), "[^0-9]*", "");

                // Clearing the text sets isUpdating, so the next call does not reformat the empty
                // text.
                if (text.Length == 0 && !isUpdating)
                {
                    isUpdating = true;
                    editText.Text = string.Empty;
                    return;
                }

                // More than 11 digits, or exactly 6, leaves the text unchanged.
                if (text.Length > 11 || text.Length == 6)
                {
                    return;
                }

                int tamanho = text.Length;

                text = PadNumber(text, 15);
                if (isUpdating)
                {
                    isUpdating = false;
                    return;
                }

                if (tamanho == 11)
                {
                    replace = 5;
                    replace1 = 7;
                }

                string ddd = string.Empty;
                string prefixo = string.Empty;
                string sufixo = string.Empty;
                // Padding to 15 keeps these substrings in range. With the 3 digits "119" the
                // groups are "11", "9   " and empty, which gives "(11) 9   -" with the cursor at
                // 6.
                try
                {
                    ddd = text.Substring(0, 2);
                    prefixo = text.Substring(2, replace);
                    sufixo = text.Substring(replace1, 6).Trim();
                }
                catch
                {
                }

                string telefone = "(" + ddd + ") " + prefixo + "-" + sufixo;

                isUpdating = true;
                text = telefone;
                editText.Text = telefone;

                editText.SetSelection(positioning[tamanho]);

            }
            catch (Exception offEx)
            {

            }

            return;
        }

        public void MascaraMesAno(EditText editText)
        {
            try
            {
                string text = Regex.Replace(editText.Text.Trim(), "[^0-9]*", "");

                if (text.Length == 0 && !isUpdating)
                {
                    isUpdating = true;
                    editText.Text = string.Empty;
                    return;
                }

                // Exactly 2 digits, or more than 6, leaves the text unchanged. The six digits
                // "122024" become "12/2024" with the cursor at 7.
                if (text.Length == 2 || text.Length > 6)
                {
                    return;
                }

                int tamanho = text.Length;

                text = PadNumber(text, 15);
                if (isUpdating)
                {
                    isUpdating = false;
                    return;
                }


                string mes = string.Empty;
                string ano = string.Empty;

                try
                {
                    mes = text.Substring(0, 2);
                    ano = text.Substring(2, 5).Trim();
                }
                catch
                {
                }

                string MesAno = mes + "/" + ano;

                isUpdating = true;
                text = MesAno;
                editText.Text = MesAno;

                editText.SetSelection(positioningMesAno[tamanho]);

            }
            catch (Exception offEx)
            {

            }

            return;
        }

        public void MascaraCep(EditText editText)
        {
            try
            {
                string text = Regex.Replace(editText.Text.Trim(), "[^0-9]*", "");

                if (text.Length == 0 && !isUpdating)
                {
                    isUpdating = true;
                    editText.Text = string.Empty;
                    return;
                }

                // More than 10 digits, or exactly 5, leaves the text unchanged. The eight digits
                // "12345678" become "12345-678" with the cursor at 9.
                if (text.Length > 10 || text.Length == 5)
                {
                    return;
                }

                int tamanho = text.Length;

                text = PadNumber(text, 15);
                if (isUpdating)
                {
                    isUpdating = false;
                    return;
                }

                string cepInicio = string.Empty;
                string cepFim = string.Empty;

                try
                {
                    cepInicio = text.Substring(0, 5);
                    cepFim = text.Substring(5, 8).Trim();
                }
                catch
                {
                }

                string cep = cepInicio + "-" + cepFim;

                isUpdating = true;
                text = cep;
                editText.Text = cep;

                editText.SetSelection(positioningCep[tamanho]);

            }
            catch (Exception offEx)
            {

            }

            return;
        }

        /// <summary>
        /// Appends spaces up to maxLength. A longer number is returned unchanged.
        /// </summary>
        protected string PadNumber(string number, int maxLength)
        {
            string toReturn = number;
            for (int i = 0; i < maxLength - number.Length; i++)
            {
                toReturn += " ";
            }

            return toReturn;
        }
    }
}
