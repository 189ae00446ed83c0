namespace Drarator.Commom
{
    /// <summary>
    /// The texts the parts show to the user and write to the logs, one method a text; "{0}", "{1}"
    /// stand where the callers' string.Format puts its values.
    /// </summary>
    public static class TZ
    {
        public static string MSG_LOGIN_SISTEMA_BLOQUEADO() => "Sistema bloqueado. Entre em contato com o administrador.";
        public static string MSG_SINCRONIZACAO_ANDROID_NOMEAPP(string aplicativo, string aplicativoConfigurado) => $"O aplicativo {aplicativo} não é o aplicativo configurado para sincronização ({aplicativoConfigurado}).";
        public static string MSG_SINCRONIZACAO_APARELHO_NAO_LIBERADO() => "Aparelho não liberado para sincronização.";
        public static string MSG_SINCRONIZACAO_APLICATIVO_DESATUALIZADO() => "Aplicativo desatualizado. Atualize o aplicativo para sincronizar.";
        public static string MSG_SINCRONIZACAO_MANUTENCAO() => "Sincronização em manutenção. Tente novamente mais tarde.";
        public static string TXT_AGUARDANDO0PARAATABELA12() => "Aguardando {0} para a tabela {1} - {2}.";
        public static string TXT_BINARIOVAZIO() => "Binário vazio.";
        public static string TXT_CANCELAMENTOSOLICITADOFINALIZANDO() => "Cancelamento solicitado. Finalizando...";
        public static string TXT_COMPACTANDOARQUIVO0COM1MB() => "Compactando arquivo {0} com {1}MB...";
        public static string TXT_CONFIRMANDOATUALIZACAODEREGISTROS() => "Confirmando atualização de registros...";
        public static string TXT_CONFIRMANDOENVIODENOVOSREGISTROS() => "Confirmando envio de novos registros...";
        public static string TXT_CONFIRMANDOREMOCOES() => "Confirmando remoções...";
        public static string TXT_CONSULTANDODADOSPARA0TABELAS() => "Consultando dados para {0} tabelas...";
        public static string TXT_DE() => "De";
        public static string TXT_ENECESSARIOQUESEJAFEITOLOGINPARACONTINUACAODOPROCES() => "É necessário que seja feito login para continuação do processo:";
        public static string TXT_ENVIANDOARQUIVOCOMPACTADODE0MB() => "Enviando arquivo compactado de {0}MB...";
        public static string TXT_ENVIANDOARQUIVODELOGDODIRETORIO() => "Enviando arquivo de log do diretório";
        public static string TXT_ENVIANDOATUALIZACAODEREGISTROS() => "Enviando atualização de registros...";
        public static string TXT_ENVIANDOBINARIOPARATABELA0CAMPO1DE2BYTES() => "Enviando binário para tabela {0}, campo {1} de {2} bytes...";
        public static string TXT_ENVIANDOBINARIOSPARATABELA() => "Enviando binários para tabela";
        public static string TXT_ENVIANDODADOS() => "Enviando dados...";
        public static string TXT_ENVIANDOREMOCOES() => "Enviando remoções...";
        public static string TXT_ENVIANDOULTIMOSREGISTROS() => "Enviando últimos registros...";
        public static string TXT_ENVIOBINARIOSCOMDBIDNAOIDENTIFICADOABORDANDO() => "Envio de binários com DBId não identificado. Abortando.";
        public static string TXT_ENVIODEBINARIOFINALIZADO() => "Envio de binário finalizado.";
        public static string TXT_ENVIODELOGCOMDBIDNAOIDENTIFICADOENVIANDOCOMDBID0() => "Envio de log com DBId não identificado. Enviando com DBId 0.";
        public static string TXT_ENVIOFINALIZADO() => "Envio finalizado.";
        public static string TXT_ERROAOPROCESSARCONSULTANOSERVIDORPARAATABELA0ST() => "Erro ao processar consulta no servidor para a tabela {0}. Status: {1}.";
        public static string TXT_ERROAOPROCESSARFILTRODEDADOSNOSERVIDORPARAATABELA() => "Erro ao processar filtro de dados no servidor para a tabela";
        public static string TXT_ERROAOREALIZAROENVIODEARQUIVOS() => "Erro ao realizar o envio de arquivos:";
        public static string TXT_ERROAOREALIZARUPLOAD() => "Erro ao realizar upload:";
        public static string TXT_GRAVANDODADOS() => "Gravando dados...";
        public static string TXT_HOUVERAMERROSDURANTEOENVIODASINCRONIZACAO() => "Houveram erros durante o envio da sincronização.";
        public static string TXT_HOUVERAMERROSDURANTEOENVIODASINCRONIZACAOVERIFIQUE() => "Houveram erros durante o envio da sincronização. Verifique.";
        public static string TXT_INICIANDOENVIODE0ARQUIVOS() => "Iniciando envio de {0} arquivos...";
        public static string TXT_LIMPANDODADOSOCULTADOSDOUSUARIO() => "Limpando dados ocultados do usuário...";
        public static string TXT_NAOENCONTRADOREGISTROPARA0ID1PARAENVIARBINARIO() => "Não encontrado registro para {0} id {1} para enviar binário.";
        public static string TXT_NAOEPOSSIVELPROCESSARENVIOREGISTROSPOISHAREGISTROSD() => "Não é possível processar envio de registros pois há registros duplicados:";
        public static string TXT_NAOHAMEMORIADISPONIVELPARACOMPACTAROARQUIVOANTESDO() => "Não há memória disponível para compactar o arquivo antes do envio. Enviando o arquivo com {0}MB sem compactação...";
        public static string TXT_NAOHAMEMORIASUFICIENTEPARATRANSMITIROBANCODEDADOS() => "Não há memória suficiente para transmitir o banco de dados.";
        public static string TXT_OPROCESSODECOMPACTACAODOARQUIVO0EXCEDEUAMEMORIAD() => "O processo de compactação do arquivo {0} excedeu a memória disponível no aparelho. Enviando o arquivo com {1}MB sem compactação...";
        public static string TXT_PREPARANDOCONTROLEDESINCRONIZACAO() => "Preparando controle de sincronização...";
        public static string TXT_PREPARANDOENVIODEDADOS() => "Preparando envio de dados...";
        public static string TXT_PRONTO() => "Pronto.";
        public static string TXT_RECEBENDOREGISTROS() => "Recebendo registros...";
        public static string TXT_RECEBENDOREMOCOES() => "Recebendo remoções";
        public static string TXT_RETORNODOSERVIDOR() => "Retorno do servidor:";
        public static string TXT_TEMPOESGOTADODE0PARACONSULTANOSERVIDORPARAATABEL() => "Tempo esgotado de {0} para consulta no servidor para a tabela {1}.";
    }
}
