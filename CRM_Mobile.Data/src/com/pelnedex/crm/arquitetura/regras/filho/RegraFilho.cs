using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.filho;
using com.pelnedex.crm.domain.filho;
using System;
using System.Linq;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.regras.filho
{
    /// <summary>
    /// Rules for a partner's children, working on the database or on the in-memory partner being
    /// edited.
    /// </summary>
    public class RegraFilho
    {
        static private FilhoRepository filhoDAO = FilhoRepository.Instance;

        /// <summary>
        /// Método para adicionar o Filho
        /// </summary>
        /// <param name="filho">Filho que será adicionado</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a ação no banco</param>
        /// <returns>Tuple<bool, string></returns>
        public static Tuple<bool, string> SalvarOuAtualizar(Filho filho, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    // The database path passes the record straight to the repository, which
                    // decides between insert and update.
                    filhoDAO.Salvar(filho);
                }
                else
                {
                    //Novos Registros
                    if (filho.idFilho == 0)
                    {
                        // New in-memory children take an id from the "FILHO" sequence and are
                        // flagged novo so they are inserted when the partner is saved.
                        filho.idFilho = DralaTra.getInstance().getNextID("FILHO");
                        filho.novo = true;

                        if (parceiro.RegraParceiro.parceiro.listFilho == null)
                        {   
                            parceiro.RegraParceiro.parceiro.listFilho = new List<Filho>() { filho };
                        }
                        else
                        {
                            parceiro.RegraParceiro.parceiro.listFilho.Add(filho);
                        }                                   
                    }
                    else
                    {
                        //Altera Registros
                        filho.alterado = true;

                        parceiro.RegraParceiro.parceiro.listFilho.Remove(parceiro.RegraParceiro.parceiro.listFilho.Where(s => s.idFilho == filho.idFilho).FirstOrDefault());
                        parceiro.RegraParceiro.parceiro.listFilho.Add(filho);


                        // Sorting by id after remove and add keeps the edited child in place; this
                        // branch assumes listFilho is not null.
                        parceiro.RegraParceiro.parceiro.listFilho = parceiro.RegraParceiro.parceiro.listFilho.OrderBy(s => s.idFilho).ToList();

                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar", null, null);
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }
        

        /// <summary>
        /// Método para pesquisar um filho
        /// </summary>
        /// <param name="idFilho">Código do filho</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<Filho, bool, string></returns>
        public static Tuple<Filho, bool, string> FindFilhos(long idFilho, bool emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            Filho filho = null;
            try
            {
                if (!emMemoria)
                {
                    filho = filhoDAO.GetPorID(idFilho);
                }
                else if (parceiro.RegraParceiro.parceiro.listFilho != null)
                {
                    filho = parceiro.RegraParceiro.parceiro.listFilho.Where(s => s.idFilho == idFilho).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método FindFilhos", null, null);
                return new Tuple<Filho, bool, string>(filho, false, ex.Message);
            }
            // A miss returns success false with the "not found" message, not an exception.
            return new Tuple<Filho, bool, string>(filho, filho != null, filho != null ? null : strMsgErro);
        }

        /// <summary>
        /// Método para excluir um Filho
        /// </summary>
        /// <param name="idFilho">Código do Filho</param>
        /// <param name="emMemoria">Verificar se o mesmo está em memória, caso não esteja faz a pesquisa no seu banco</param>
        /// <returns>Tuple<bool, string></returns>
        public static Tuple<bool, string> Excluir(long idFilho, bool emMemoria = false)
        {
            string strMsgErro = "Registro não encontrado";
            bool retorno = false;
            try
            {
                if (!emMemoria)
                {
                    retorno = filhoDAO.Excluir(idFilho);
                }
                else if (parceiro.RegraParceiro.parceiro.listFilho != null)
                {
                    Filho filho = parceiro.RegraParceiro.parceiro.listFilho.Where(s => s.idFilho == idFilho).FirstOrDefault();
                    retorno = filho != null;
                    if (retorno)
                    {
                        // In memory the child is only flagged as deleted and stays in the list.
                        filho.excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "Erro no método Excluir", null, null);
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(retorno, retorno ? null : strMsgErro);
        }
    }
}
