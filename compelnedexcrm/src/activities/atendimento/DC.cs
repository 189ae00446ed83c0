namespace com.pelnedex.crm.activities.atendimento
{
    /// <summary>
    /// Named resource ids of the visit screen (layout "atendimento"): the views its checks look
    /// up and the titles and messages they show.
    /// </summary>
    public static class DC
    {
        // Views of the visit layout.
        public const int Atendimento_FVS_ovTXT_DATA = Resource.Id.ovTXT_Data;
        public const int Atendimento_FVS_ovTXT_HORA = Resource.Id.ovTXT_Hora;

        // Titles and messages.
        public const int COR_03__TITULO_Label_ALERTA = Resource.String.COR_03__TITULO_Label_ALERTA;
        public const int CORX_00__VALIDACAO__DATA_ATENDIMENTO_MAIOR_DATEHOJE = Resource.String.CORX_00__VALIDACAO__DATA_ATENDIMENTO_MAIOR_DATEHOJE;
        public const int COL_27__VALIDACAO__HORA_ATENDIMENTO_ATUAL = Resource.String.COL_27__VALIDACAO__HORA_ATENDIMENTO_ATUAL;
        public const int COL_25__VALIDACAO__DATA_ATENDIMENTO_ANTERIOR_DATASAIDA = Resource.String.COL_25__VALIDACAO__DATA_ATENDIMENTO_ANTERIOR_DATASAIDA;
        public const int COL_33__VALIDACAO__HORA_ATENDIMENTO_ANTERIOR_HORASAIDA = Resource.String.COL_33__VALIDACAO__HORA_ATENDIMENTO_ANTERIOR_HORASAIDA;
        public const int COL_34__VALIDACAO__DATA_FIM_ATENDIMENTO = Resource.String.COL_34__VALIDACAO__DATA_FIM_ATENDIMENTO;
        public const int CORX_11__VALIDACAO__HORA_FIM_ATENDIMENTO_VAZIO = Resource.String.CORX_11__VALIDACAO__HORA_FIM_ATENDIMENTO_VAZIO;
        public const int CORX_10__VALIDACAO__DATA_FIM_ATENDIMENTO = Resource.String.CORX_10__VALIDACAO__DATA_FIM_ATENDIMENTO;
        public const int CORX_13__VALIDACAO__HORA_FIM_ATENDIMENTO = Resource.String.CORX_13__VALIDACAO__HORA_FIM_ATENDIMENTO;
        public const int CORX_58__VALIDACAO_ATENDIMENTO_ENCERRAR = Resource.String.CORX_58__VALIDACAO_ATENDIMENTO_ENCERRAR;
        public const int CORX_59__VALIDACAO_ATENDIMENTO_AINDA_EM_ABERTO = Resource.String.CORX_59__VALIDACAO_ATENDIMENTO_AINDA_EM_ABERTO;
        public const int COL_21__VALIDACAO__OBRIGATORIEDADE_ATIVIDADE_ATENDIMENTO = Resource.String.COL_21__VALIDACAO__OBRIGATORIEDADE_ATIVIDADE_ATENDIMENTO;
        public const int CORX_31_ALERT_OPORTUNIDADE = Resource.String.CORX_31_ALERT_OPORTUNIDADE;
        public const int COL_01__MSG_ALERTA_AGENDA1 = Resource.String.COL_01__MSG_ALERTA_AGENDA1;
        public const int DBL0094_PRODUTOR = Resource.String.produtor;
    }
}
