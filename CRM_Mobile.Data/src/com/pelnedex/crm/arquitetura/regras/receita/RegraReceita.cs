/*
 * Saves, finds and deletes recipes. By default it uses the recipe repository; when emMemoria is
 * true it works on RegraParceiro.parceiro.listReceita, a static list shared by all callers. In
 * memory mode the repository is never called. New recipes get an ID from DralaTra and are flagged
 * novo, changed ones are flagged alterado and replaced by ID, and deleted ones are flagged
 * excluido but stay in the list. Every method returns a success flag with a message that is null
 * on success, and reports exceptions through DCUtils.EnviaInsights instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.receita;
using com.pelnedex.crm.domain.receita;

namespace com.pelnedex.crm.arquitetura.regras.receita
{
    public class RegraReceita
    {
        private static ReceitaRepository receitaRep = ReceitaRepository.Instance;

        //==========================================================================================

        public static Tuple<bool, string> SalvarOuAtualizar( Receita receita, bool emMemoria = false )
        {
            try
            {
                if( ! emMemoria )
                {
                    receitaRep.Salvar( receita );
                }
                else
                {
                    //-- Operações em memória
                    if( receita.idReceita == 0 )
                    {
                        // Example: the first in-memory save with idReceita 0 takes the next
                        // "RECEITA" ID, sets novo, and, if listReceita was null, becomes the only
                        // item of a new list.
                        receita.idReceita = DralaTra.getInstance().getNextID("RECEITA");
                        receita.novo = true;

                        if( RegraParceiro.parceiro.listReceita == null  )
                            RegraParceiro.parceiro.listReceita = new List<Receita>{ receita };
                        else
                            RegraParceiro.parceiro.listReceita.Add( receita );
                    }
                    else
                    {
                        receita.alterado = true;

                        // The old entry with this ID is removed and the new object is appended, so
                        // it moves to the end of the list. If no entry matches, Remove(null) finds
                        // nothing and the recipe is simply added. If the list is null, Where
                        // throws ArgumentNullException, and the catch turns that into false.
                        var old = RegraParceiro.parceiro.listReceita.Where( s => s.idReceita == receita.idReceita ).FirstOrDefault() ;
                        RegraParceiro.parceiro.listReceita.Remove( old );
                        RegraParceiro.parceiro.listReceita.Add( receita );
                    }
                }

                return new Tuple<bool, string>(true, null);
            }
            catch( Exception ex )
            {
                DCUtils.EnviaInsights( ex, "Erro no método SalvarOuAtualizar" );

                return new Tuple<bool, string>(false, ex.Message);
            }
        }
                
        //==========================================================================================

        public static Tuple<Receita, bool, string> FindReceita( long idReceita, bool emMemoria = false )
        {
            string notFoundMessage = "Registro não encontrado";
            Receita receita = null;

            try
            {
                if( ! emMemoria )
                {
                    receita = receitaRep.findReceitaAssociada( idReceita );
                } 
                else
                {
                    if( RegraParceiro.parceiro.listReceita != null )
                    {
                        // Entries flagged excluido are still in the list and are returned here
                        // like any other entry.
                        receita = RegraParceiro.parceiro.listReceita.Where( s => s.idReceita == idReceita ).FirstOrDefault();    
                    }
                }
            }
            catch( Exception ex )
            {
                DCUtils.EnviaInsights( ex, "Erro no método FindReceita" );

                return new Tuple<Receita, bool, string>( receita, false, ex.Message );
            }

            // A null list and an ID with no match both give false with the not-found message.
            return new Tuple<Receita, bool, string>( receita, receita != null, receita != null ? null : notFoundMessage );            
        }
                
        //==========================================================================================

        public static Tuple<bool, string> Excluir( long idReceita, bool emMemoria = false )
        {
            string notFoundMessage = "Registro não encontrado";
            bool excluiu = false;

            try
            {
                if( ! emMemoria )
                {       
                    excluiu = receitaRep.Excluir( idReceita );
                } 
                else
                {
                    if( RegraParceiro.parceiro.listReceita != null )
                    {
                        var receita = RegraParceiro.parceiro.listReceita.Where( s => s.idReceita == idReceita ).FirstOrDefault();    
                        excluiu = receita != null;

                        if( excluiu )
                        {
                            // The recipe stays in listReceita with excluido set, so excluiu only
                            // reports that a matching ID was present.
                            receita.excluido = true; 
                        }
                    }
                }
            }
            catch( Exception ex )
            {
                DCUtils.EnviaInsights( ex, "Erro no método Excluir" );

                return new Tuple<bool, string>(false, ex.Message);
            }

            return new Tuple<bool, string>( excluiu, excluiu ? null : notFoundMessage );            
        }     
        
    }
}
