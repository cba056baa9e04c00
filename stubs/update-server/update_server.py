#!/usr/bin/python3
"""Stand-in for the program's software update server: an FTP server (Debian's python3-pyftpdlib)
serving one folder read-only to the user anonymous, the folder holding ProgramInfo.txt and the
installer file. Usage: update_server.py PORT FOLDER

Its sessions start in binary mode (TYPE I), as the update server's do: Mono's FtpWebRequest sends
SIZE (WebRequestMethods.Ftp.GetFileSize) without a TYPE command, which pyftpdlib refuses in its
default ASCII mode."""
import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer


class BinaryHandler(FTPHandler):
    def __init__(self, conn, server, ioloop=None):
        FTPHandler.__init__(self, conn, server, ioloop)
        self._current_type = 'i'


authorizer = DummyAuthorizer()
authorizer.add_anonymous(sys.argv[2])
BinaryHandler.authorizer = authorizer
FTPServer(("127.0.0.1", int(sys.argv[1])), BinaryHandler).serve_forever()
