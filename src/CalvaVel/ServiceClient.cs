namespace DorviRix.CalvaVel {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ServiceClient : System.ServiceModel.ClientBase<DorviRix.CalvaVel.IService>, DorviRix.CalvaVel.IService {
        
        public ServiceClient() {
        }
        
        public string Run(double n, string codein, string codeout, double npt) {
            return base.Channel.Run(n, codein, codeout, npt);
        }
        
        public string Result(string key) {
            return base.Channel.Result(key);
        }
        
        public string Check(string key) {
            return base.Channel.Check(key);
        }
    }
}
