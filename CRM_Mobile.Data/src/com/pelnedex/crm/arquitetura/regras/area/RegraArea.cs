/*
 * Saves, finds and marks areas as deleted either through the area repository or, when emMemoria is
 * true, in the area list held by RegraParceiro.parceiro. In memory, an area with idArea 0 counts
 * as new: it takes an id from DralaTra.getNextID("AREA") and is flagged novo. An existing area is
 * flagged alterado and replaces its list entry. Deletions in memory only set excluido, and the
 * entry stays in the list. Each method catches exceptions, reports them through EnviaInsights and
 * returns false with the exception message.
 */
using System;
using System.Data;
using System.Linq;
using SQLite;
using com.pelnedex.crm.domain.area;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.area;

namespace com.pelnedex.crm.arquitetura.regras.area
{
    public class RegraArea
    {

        static AreaRepository areaRep = AreaRepository.Instance;

        public static Tuple<bool, string> SalvarOuAtualizar(Area area, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    areaRep.Salvar(area);
                }
                else
                {
                    if (area.idArea == 0)
                    {
                        // A new area gets the next "AREA" id, is flagged novo and is appended,
                        // creating the list if it does not exist yet.
                        area.idArea = arquitetura.cm.geral.DralaTra.getInstance().getNextID("AREA");
                        area.novo = true;

                        if (RegraParceiro.parceiro.listArea == null)
                        {
                            RegraParceiro.parceiro.listArea = new System.Collections.Generic.List<Area>()
                            {
                                area
                            };
                        }
                        else
                        {
                            RegraParceiro.parceiro.listArea.Add(area);
                        }
                    }
                    else
                    {
                        // The first entry with the same id is swapped for the given area, and the
                        // list is re-sorted by idArea into a new list instance; with no match,
                        // Remove gets null and the area is only appended.
                        area.alterado = true;
                        RegraParceiro.parceiro.listArea.Remove(
                            RegraParceiro.parceiro.listArea.Where(s => s.idArea == area.idArea)
                                                           .FirstOrDefault());
                        RegraParceiro.parceiro.listArea.Add(area);
                        RegraParceiro.parceiro.listArea = RegraParceiro.parceiro.listArea.OrderBy(s => s.idArea).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
            // Both modes report success here once no exception was thrown.
            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<Area, bool, string> FindArea(long idArea, bool emMemoria = false)
        {
            string msg = "Registro não encontrado";
            Area r = null;
            try
            {
                if (!emMemoria)
                {
                    r = areaRep.findArea(idArea);
                }
                else
                {
                    // A missing list leaves r null, which is reported as not found.
                    if (RegraParceiro.parceiro.listArea != null)
                    {
                        r = RegraParceiro.parceiro.listArea.Where(s => s.idArea == idArea).FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método FindArea");
                return new Tuple<Area, bool, string>(r, false, ex.Message);
            }
            // Found gives (area, true, null); otherwise (null, false, "Registro não encontrado").
            return new Tuple<Area, bool, string>(r, r != null, r != null ? null : msg);
        }

        public static Tuple<bool, string> Excluir(long idArea, bool emMemoria = false)
        {
            string msg = "Registro não encontrado";
            bool retorno = false;
            try
            {
                if (!emMemoria)
                {
                    retorno = areaRep.Excluir(idArea);
                    // When a partner list is loaded, a successfully deleted area is also flagged
                    // excluido there; the return value reflects the stored delete.
                    if (RegraParceiro.parceiro.listArea != null)
                    {
                        var l = RegraParceiro.parceiro.listArea.Where(s => s.idArea == idArea).FirstOrDefault();
                        if (retorno && l != null)
                        {
                            l.excluido = true;
                        }
                    }
                }
                else
                {
                    // In memory the area stays in the list and is only flagged excluido; a missing
                    // list or id yields false with the not-found message.
                    if (RegraParceiro.parceiro.listArea != null)
                    {
                        var l = RegraParceiro.parceiro.listArea.Where(s => s.idArea == idArea).FirstOrDefault();
                        retorno = l != null;
                        if (retorno)
                        {
                            l.excluido = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }
            // A false result always carries "Registro não encontrado", including a failed
            // repository delete.
            return new Tuple<bool, string>(retorno, retorno ? null : msg);
        }
    }
}
