#!/usr/bin/env python3
# Stand-in for the vibration device, which this machine lacks: a pseudo-terminal that the program
# finds as the serial port /dev/ttyACM0. It sends ',' about every 100 ms, prints 'vibrate' for each
# '9' it receives, and runs a command while it is plugged in: stubs/device.py COMMAND... (as root).
# Its exit code is the command's.
import os, pty, subprocess, sys, tempfile, threading, time, tty

LINK = '/dev/ttyACM0'
# In the command's own mount namespace, a tmpfs on /sys/class/tty lists this one port.
PLUG = 'mount -t tmpfs tmpfs /sys/class/tty && mkdir -p /sys/class/tty/ttyACM0/device/tty && exec "$@"'


def receive(master):
    while True:
        try:
            data = os.read(master, 1024)
        except OSError:  # EIO: nothing holds the port open any more
            return
        for _ in range(data.count(b'9')):
            print('vibrate', flush=True)


def main(command):
    with tempfile.TemporaryDirectory() as folder:
        lib = os.path.join(folder, 'modemlines.so')
        source = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'modemlines.c')
        subprocess.run(['gcc', '-shared', '-fPIC', '-o', lib, source, '-ldl'], check=True)
        master, slave = pty.openpty()
        tty.setraw(slave)
        os.symlink(os.ttyname(slave), LINK)
        reader = threading.Thread(target=receive, args=(master,))
        reader.start()
        try:
            env = dict(os.environ, LD_PRELOAD=lib)
            run = subprocess.Popen(['unshare', '-m', 'sh', '-c', PLUG, 'sh', *command], env=env)
            while run.poll() is None:
                os.write(master, b',')
                time.sleep(0.1)
        finally:
            os.unlink(LINK)
            # Once this last hold on the port goes, the reader takes what is left, then ends.
            os.close(slave)
            reader.join()
    return run.returncode


if __name__ == '__main__':
    sys.exit(main(sys.argv[1:]))
