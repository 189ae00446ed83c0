using CRM.DAO.dao;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.utils
{
    /// <summary>
    /// Branch parameters (PARAMETROFILIAL) read by name, loaded once per branch through
    /// ParametroDAO and kept for the life of the process.
    /// </summary>
    public static class DCParametro
    {
        /// <summary>
        /// "1" lets the partners above a partner count with it.
        /// </summary>
        public const string EXIBIR_PARCEIROSUPERIOR = "EXIBIR_PARCEIROSUPERIOR";

        private static readonly Dictionary<long, Dictionary<string, Parametro>> ParametrosPorFilial = new Dictionary<long, Dictionary<string, Parametro>>();

        private static Dictionary<string, Parametro> GetParametros(long IDFilial)
        {
            lock (ParametrosPorFilial)
            {
                if (!ParametrosPorFilial.TryGetValue(IDFilial, out Dictionary<string, Parametro> parametros))
                {
                    parametros = new Dictionary<string, Parametro>();
                    // The first row of a repeated name wins.
                    foreach (Parametro parametro in new ParametroDAO().findParametrosDaFilial(IDFilial))
                    {
                        if (parametro.Nome != null && !parametros.ContainsKey(parametro.Nome))
                            parametros.Add(parametro.Nome, parametro);
                    }
                    ParametrosPorFilial[IDFilial] = parametros;
                }
                return parametros;
            }
        }

        /// <summary>
        /// The parameter's value, "" when stored empty. An unknown name throws ArgumentException,
        /// or gives null when mostrarMensagem is false.
        /// </summary>
        public static string getParameterValue(string NomeParametro, long IDFilial, bool mostrarMensagem = true)
        {
            if (GetParametros(IDFilial).TryGetValue(NomeParametro, out Parametro parametro))
                return parametro.Valor ?? "";
            if (mostrarMensagem)
                throw new ArgumentException("Parâmetro não existe no banco: " + NomeParametro);
            return null;
        }

        /// <summary>
        /// The description the branch gives the parameter, with the same rule for unknown names.
        /// </summary>
        public static string getParameterDescricao(string NomeParametro, long IDFilial, bool mostrarMensagem = true)
        {
            if (GetParametros(IDFilial).TryGetValue(NomeParametro, out Parametro parametro))
                return parametro.Descricao;
            if (mostrarMensagem)
                throw new ArgumentException("Parâmetro não existe no banco: " + NomeParametro);
            return null;
        }

        /// <summary>
        /// Drops the loaded values so the next read goes back to the database.
        /// </summary>
        public static void atualizarParametros()
        {
            lock (ParametrosPorFilial)
                ParametrosPorFilial.Clear();
        }
    }
}
