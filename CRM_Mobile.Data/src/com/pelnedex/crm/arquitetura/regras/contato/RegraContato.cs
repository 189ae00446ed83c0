/*
 * Adds, changes, looks up and marks deleted Contato records, going to the ContatoRepository
 * singleton by default or, with emMemoria, working only on listContato of the shared
 * RegraParceiro.parceiro. The in-memory path records changes by setting novo, alterado or excluido
 * on the contact. Errors are caught, sent to DCUtils.EnviaInsights and returned in the tuple's
 * message string with a false flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.contato;
using com.pelnedex.crm.domain.contato;

namespace com.pelnedex.crm.arquitetura.regras.contato {
    public class RegraContato {

        private static ContatoRepository contatoRep = ContatoRepository.Instance;

        public static Tuple<bool, String> SalvarOuAtualizar(Contato contato, bool emMemoria = false) {
            try
            {
                if (!emMemoria)
                {
                    contatoRep.Salvar(contato);
                }
                else
                {
                    // A zero idContato means a new contact: it takes the next id for the CONTATO
                    // key, is flagged novo and is appended, with the list created when still null.
                    if (contato.idContato == 0)
                    {
                        contato.idContato = DralaTra.getInstance().getNextID("CONTATO");
                        contato.novo = true;
                        if (RegraParceiro.parceiro.listContato == null)
                        {
                            RegraParceiro.parceiro.listContato = new List<Contato>() { contato };
                        }
                        else
                        {
                            RegraParceiro.parceiro.listContato.Add(contato);
                        }
                    }
                    else
                    {
                        // An existing contact replaces the list entry with the same id, then the
                        // list is rebuilt in id order as a new List instance; a missing entry only
                        // means nothing is removed before the add.
                        contato.alterado = true;
                        RegraParceiro.parceiro.listContato.Remove(RegraParceiro.parceiro.listContato.Where(s => s.idContato == contato.idContato).FirstOrDefault());
                        RegraParceiro.parceiro.listContato.Add(contato);
                        RegraParceiro.parceiro.listContato = RegraParceiro.parceiro.listContato.OrderBy(s => s.idContato).ToList();
                    }
                }
            } catch (Exception e)
            {
                DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, e.Message);
            }        

            return new Tuple<bool, string>(true, null);
        }

        public static Tuple<Contato, bool, String> FindContato(long idContato, bool emMemoria = false) {
            string dsErro = "Registro não encontrado";
            Contato contato = null;

            try {

                // Unlike FindBemPatrimonial there is no alterado switch, so only emMemoria selects
                // the partner list.
                if (!emMemoria)
                {
                    contato = contatoRep.findContato(idContato);
                }
                else
                {
                    if (RegraParceiro.parceiro.listContato != null)
                    {
                        contato = RegraParceiro.parceiro.listContato.Where(s => s.idContato == idContato).FirstOrDefault();
                    }
                }

            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método FindContato");
                return new Tuple<Contato, bool, String>(contato, false, e.Message);
            }
            // Not found, including a null list in memory, yields (null, false, "Registro não
            // encontrado").
            return new Tuple<Contato, bool, String>(contato, contato != null, (contato != null) ? null : dsErro);
        }

        public static Tuple<bool, String> Excluir(long idContato, bool emMemoria = false) {
            string dsErro = "Registro não encontrado";
            bool result = false;
            try {
                
                // The stored delete leaves listContato untouched, so a loaded partner list keeps
                // the contact unflagged.
                if (!emMemoria)
                {
                    result = contatoRep.Excluir(idContato);
                }
                else
                {
                    // In memory the contact stays in the list with excluido set; result is false
                    // when the list is null or no id matches.
                    if (RegraParceiro.parceiro.listContato != null)
                    {
                        Contato contato = RegraParceiro.parceiro.listContato.Where(s => s.idContato == idContato).FirstOrDefault();
                        result = contato != null;
                        if (result)
                        {
                            contato.excluido = true;
                        }
                    }
                }

            } catch (Exception e) {
                DCUtils.EnviaInsights(e, "Erro no método Excluir");
                return new Tuple<bool, string>(false, e.Message);
            }        

            return new Tuple<bool,string>(result, result ? null : dsErro);
        }
    }
}
