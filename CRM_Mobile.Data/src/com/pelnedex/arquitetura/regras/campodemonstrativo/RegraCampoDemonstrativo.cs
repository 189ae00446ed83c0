/*
 * Builds Croqui objects, sorted by id, from the groups found for a property, and returns the point
 * list of the highest-id croqui holding more than one point. Both lists live in instance fields,
 * so a call that finds no such croqui returns the previous call's points, or an empty list on a
 * fresh instance.
 */
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.croquiponto;
using com.pelnedex.crm.domain.point;
using com.pelnedex.crm.domain.vistoria;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.arquitetura.regras.campodemonstrativo
{
    public class RegraCampoDemonstrativo
    {
        private List<Croqui> resultadoCroqui = new List<Croqui>();
        private List<CroquiPonto> pontos = new List<CroquiPonto>();

        public List<CroquiPonto> GetPointCroquiPorPropriedade(long idParceiro, long idPropriedade)
        {

            var result = crm.arquitetura.regras.croqui.RegraCroqui.ListCroquiPontoPorPropriedadeECroqui(idPropriedade);
            resultadoCroqui = result.Select(s => new Croqui()
            {
                idCroqui = s.FirstOrDefault().id,
                idParceiro = idParceiro,
                listCroquiPonto = crm.arquitetura.regras.croqui.RegraCroqui.ListPontosPorPropriedadeECroqui(idPropriedade, s.FirstOrDefault().id)
            }).OrderBy(s => s.idCroqui).ToList();

            foreach (var cc in resultadoCroqui)
            {
                // Each qualifying croqui overwrites the previous one, so the last one in idCroqui
                // order wins; croquis with one point or none are skipped.
                if (cc.listCroquiPonto.Count() > 1)
                {
                    pontos = cc.listCroquiPonto;
                }
            }
            return pontos;
        }

    }
}
