/*
 * Holds shared static state: a list of service-execution control containers, a filter and one
 * SSSolicitacao. All three are null until assigned, and any code can read or replace them.
 */
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos
{
    static class ControladorTimerExecucaoDeServicos
    {
        public static List<ContainerControleExecucaoDeServicos> ListaSolicitacoes;
        public static ContainerSSFiltro Filtro;

        public static CRM.Entidades.entidades.SSSolicitacao SSSolicitacao;
    }
}
