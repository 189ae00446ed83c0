using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public static partial class DCParametro
    {
        /// <summary>
        /// Keys set by SetParametroTemporario with the branch value each one hid (null when the
        /// branch has no such parameter), so RemoverParametrosTemporarios puts back only those.
        /// </summary>
        private static Dictionary<string, string> parametrosTemporarios = new Dictionary<string, string>();
        private static HashSet<string> parametrosTemporariosNovos = new HashSet<string>();

        /// <summary>
        /// Sets a parameter for the current calculation only (e.g. the order type while pricing):
        /// getParameterValue returns it like a branch parameter until RemoverParametrosTemporarios.
        /// The branch's own parameters are loaded first, so they stay readable; a temporary value
        /// hides a branch parameter of the same name until it is removed. A negative branch id
        /// means the logged-in branch.
        /// </summary>
        public static void SetParametroTemporario(Int64 pIDFilial, string pParamName, string pValor)
        {
            if (hashParametros.Count <= 0)
            {
                populaHashParametro(pIDFilial < 0 ? MobileContext.Instance.getIdFilial() : pIDFilial);
            }

            if (!parametrosTemporarios.ContainsKey(pParamName) && !parametrosTemporariosNovos.Contains(pParamName))
            {
                if (hashParametros.ContainsKey(pParamName))
                    parametrosTemporarios[pParamName] = hashParametros[pParamName];
                else
                    parametrosTemporariosNovos.Add(pParamName);
            }

            hashParametros[pParamName] = pValor;
        }

        public static void RemoverParametrosTemporarios()
        {
            foreach (var nome in parametrosTemporariosNovos)
            {
                hashParametros.Remove(nome);
            }

            foreach (var anterior in parametrosTemporarios)
            {
                hashParametros[anterior.Key] = anterior.Value;
            }

            parametrosTemporariosNovos.Clear();
            parametrosTemporarios.Clear();
        }
    }
}
