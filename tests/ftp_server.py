# Lokalny serwer FTP (pyftpdlib z pakietów Debiana) dla testów FTPUtils: 127.0.0.1:2121, użytkownik test / test.
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

autoryzacja = DummyAuthorizer()
autoryzacja.add_user("test", "test", sys.argv[1], perm="elradfmw")
FTPHandler.authorizer = autoryzacja
FTPServer(("127.0.0.1", 2121), FTPHandler).serve_forever()
