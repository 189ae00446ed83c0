/*
 * Holds one shared instance that reads the local clock and checks whether today falls inside an
 * optional date range. AssignNewInstance must run before AvaliaVigencia, because AvaliaVigencia
 * reads through Instance.
 */
using System;

namespace CRM_Mobile.Domain
{
    public class Contexto
    {
        #region Singleton

        public static Contexto Instance { get; private set; }

        public static void AssignNewInstance()
        {
            Instance = new Contexto();
        }

        #endregion

        /// <summary>
        /// A null bound becomes today, and only the date parts are compared. So on the 10th, inicio
        /// on the 5th at 23:00 and fim on the 10th at 08:00 give true.
        /// </summary>
        public bool AvaliaVigencia(DateTime? inicio, DateTime? fim)
        {
            var dt = Instance.DataHoraAtual.Date;
            if (!inicio.HasValue)
                inicio = dt;

            if (!fim.HasValue)
                fim = dt;

            if (inicio.Value.Date > dt)
                return false;

            if (fim.Value.Date < dt)
                return false;

            return true;
        }

        public DateTime DataHoraAtual
        {
            get
            {
                return DateTime.Now;
            }
        }

        public string DataHoraAtual_Texto
        {
            get
            {
                // The / in the pattern is replaced by the current culture's date separator.
                return DataHoraAtual.ToString("MM/dd/yyyy HH:mm:ss");
            }
        }


    }
}
