"""Part of the stand-in machine (stubs/machine.sh): runs a command as a child subreaper, so that the product exe
stand-ins it leaves behind (orphaned when the installer stand-in that started them ends) are reaped when they end,
not kept as zombies under this sandbox's init, which reaps none. When the command ends, it stops the product
stand-ins still running, by id: those whose /proc/PID/exe is RUNTIME. Usage: reaper.py RUNTIME COMMAND [ARGS...]"""
import ctypes, os, signal, subprocess, sys

PR_SET_CHILD_SUBREAPER = 36


def exe(pid):
    try:
        return os.readlink("/proc/%s/exe" % pid)
    except OSError:
        return None


ctypes.CDLL(None).prctl(PR_SET_CHILD_SUBREAPER, 1)
command = subprocess.Popen(sys.argv[2:])
while True:
    pid, status = os.wait()
    if pid == command.pid:
        break
for pid in [int(p) for p in os.listdir("/proc") if p.isdigit() and exe(p) == sys.argv[1]]:
    os.kill(pid, signal.SIGKILL)
    try:
        os.waitpid(pid, 0)
    except ChildProcessError:
        pass
sys.exit(os.waitstatus_to_exitcode(status))
