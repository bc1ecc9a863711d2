namespace DorviRix.CalvaVel {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CalvaVel.IService")]
    public interface IService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Run", ReplyAction="http://tempuri.org/IService/RunResponse")]
        string Run(double n, string codein, string codeout, double npt);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Result", ReplyAction="http://tempuri.org/IService/ResultResponse")]
        string Result(string key);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService/Check", ReplyAction="http://tempuri.org/IService/CheckResponse")]
        string Check(string key);
    }
}
