using System;
using Obtelix.Interface.ZALNERA;

namespace Obtelix.Interface
{
    public class ZALNERATest
    {

        /// <summary>
        /// Endpoint used by every call; a change takes effect on the next App read.
        /// </summary>
        public string URL = "http://203.0.113.11:8080/sys/webservice/sysNotifyTodoWebService";

        public Obtelix.Interface.ZALNERA.ISysNotifyTodoWebServiceService _App = null;
        public Obtelix.Interface.ZALNERA.ISysNotifyTodoWebServiceService App
        {
            get
            {
                // Each read creates a new client pointed at URL, so the getter never returns a
                // client assigned through the setter.
                _App = new Obtelix.Interface.ZALNERA.ISysNotifyTodoWebServiceService();
                _App.Url = URL;
                return _App;
            }
            set { _App = value; }
        }

        private string _loginName;
        public string LoginName
        {
            get { return _loginName; }
            set { _loginName = value; }
        }

        public string targets
        {
            get
            {
                // LoginName is inserted unescaped; when it is null the result is {"LoginName":""}.
                return "{\"LoginName\":\"" + LoginName + "\"}";
            }
        }
        public string AppName = "物业管理平台";

        private string _subject;
        public string subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        private string _modelId;
        public string modelId
        {
            get { return _modelId; }
            set { _modelId = value; }
        }

        private string _modelName;
        public string modelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        private int _optType;
        public int optType
        {
            get { return _optType; }
            set { _optType = value; }
        }

        private string _link;
        public string link
        {
            get { return _link; }
            set { _link = value; }
        }

        public Obtelix.Interface.ZALNERA.notifyTodoAppResult getToDo()
        {
            notifyTodoGetContext context = new Obtelix.Interface.ZALNERA.notifyTodoGetContext();
            context.type = 1;
            context.rowSize = 20;
            context.pageNo = 1;
            context.targets = targets;

            notifyTodoAppResult rst = App.getTodo(context);
            return rst;
        }


        /// <summary>
        /// createTime is the local time of the call. key and param1 are left unset, unlike
        /// StepInsert.
        /// </summary>
        public Obtelix.Interface.ZALNERA.notifyTodoAppResult sendTodo()
        {
            notifyTodoSendContext context = new Obtelix.Interface.ZALNERA.notifyTodoSendContext();
            context.type = 1;
            context.appName = AppName;
            context.createTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            context.link = link;
            context.modelId = modelId;
            context.modelName = modelName;
            context.subject = subject;
            context.targets = targets;

            notifyTodoAppResult rst = App.sendTodo(context);
            return rst;
        }


        /// <summary>
        /// Sends no targets, while setTodoDone below sends the same fields plus targets.
        /// </summary>
        public Obtelix.Interface.ZALNERA.notifyTodoAppResult deleteTodo()
        {
            notifyTodoRemoveContext context = new Obtelix.Interface.ZALNERA.notifyTodoRemoveContext();
            context.appName = AppName;
            context.modelId = modelId;
            context.modelName = modelName;
            context.optType = optType;

            notifyTodoAppResult rst = App.deleteTodo(context);
            return rst;
        }

        /// <summary>
        /// Uses the same context type as deleteTodo, with targets added for LoginName.
        /// </summary>
        public Obtelix.Interface.ZALNERA.notifyTodoAppResult setTodoDone()
        {
            notifyTodoRemoveContext context = new Obtelix.Interface.ZALNERA.notifyTodoRemoveContext();
            context.appName = AppName;
            context.modelId = modelId;
            context.modelName = modelName;
            context.optType = optType;
            context.targets = targets;

            notifyTodoAppResult rst = App.setTodoDone(context);
            return rst;
        }

    }
}
